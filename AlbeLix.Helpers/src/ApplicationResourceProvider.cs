/*
 * Forwards resource lookups to the running WPF Application behind IAppResourceProvider.
 */
using AlbeLix.Interfaces;
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Resources;

namespace AlbeLix.Helpers
{
    public sealed class ApplicationResourceProvider : IAppResourceProvider
    {
        /// <summary>
        /// FindResource throws when the key is missing, while TryFindResource returns null instead.
        /// </summary>
        public object FindResource(object resourceKey) => Application.Current.FindResource(resourceKey);

        public StreamResourceInfo GetResourceStream(Uri uriResource) => Application.GetResourceStream(uriResource);

        public object TryFindResource(object resourceKey) => Application.Current.TryFindResource(resourceKey);
    }
}
