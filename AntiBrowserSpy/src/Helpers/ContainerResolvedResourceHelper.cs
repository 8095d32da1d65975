/*
 * Swaps design-time converter placeholders for instances resolved from the Autofac container. The
 * root dictionary and all merged dictionaries beneath it are walked and filtered by source URI.
 * Each placeholder that names an implementation type is then resolved.
 */
#region

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using Autofac;
using AntiBrowserSpy.View.Converters;

#endregion

namespace AntiBrowserSpy.Helpers;

internal static class ContainerResolvedResourceHelper
{
    /// <summary>
    /// The word boundary before Converters means a source ending in /Converters.xaml matches, while
    /// one ending in MyConverters.xaml does not.
    /// </summary>
    private static readonly Regex _defaultDictionaryFilterRegex = new(@"\bConverters.xaml$", RegexOptions.IgnoreCase);

    internal static void MaterializePlaceholders(
        IContainer container,
        ResourceDictionary resources,
        System.Predicate<System.Uri>? filter = null)
    {
        // A null Source is matched as an empty string, so that dictionary is skipped.
        filter ??= uri => _defaultDictionaryFilterRegex.IsMatch(uri?.OriginalString ?? string.Empty);

        var dictionaries = EnumerateResourceDictionaries(resources)
            .Where(d => filter(d.Source));

        foreach (var dictionary in dictionaries)
        {
            MaterializePlaceholdersInDictionary(container, resources, dictionary);
        }
    }

    private static IEnumerable<ResourceDictionary> EnumerateResourceDictionaries(ResourceDictionary root)
    {
        yield return root;

        foreach (ResourceDictionary merged in root.MergedDictionaries)
        {
            foreach (ResourceDictionary child in EnumerateResourceDictionaries(merged))
            {
                yield return child;
            }
        }
    }

    private static void MaterializePlaceholdersInDictionary(
        IContainer container,
        ResourceDictionary targetResources,
        ResourceDictionary source)
    {
        var entries = source.Cast<DictionaryEntry>()
            .Where(e => e.Value is DesignTimeConverterPlaceholder p && p.ImplementationType != null);

        foreach (DictionaryEntry entry in entries)
        {
            var placeholder = (DesignTimeConverterPlaceholder)entry.Value;
            // Stored in the root, not the source, so it shadows the merged placeholder, since WPF
            // looks up a dictionary's own entries before its merged ones.
            targetResources[entry.Key] = container.Resolve(placeholder.ImplementationType!);
        }
    }
}
