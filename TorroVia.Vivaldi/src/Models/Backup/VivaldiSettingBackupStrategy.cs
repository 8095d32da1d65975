/*
 * Backs up Preferences, Secure Preferences and AdBlockState as setting data. On restore, an
 * existing AdBlockState file is merged instead of overwritten: only three ad-blocking keys come
 * from the backup, and everything else in the current file stays.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Models.Backup;
using CytaLin.Commons.Interfaces;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace TorroVia.Vivaldi.Models.Backup;

public class VivaldiSettingBackupStrategy : FileBackupStrategyBase
{
    private const string _adBlockStateFileName = "AdBlockState";
    private static readonly string[] _restoredAdBlockStateKeys =
    [
        "ad-blocking",
        "document-blocking-overrides",
        "first-party-blocking-overrides"
    ];
    private static readonly string[] _files = [
        "Preferences",
        "Secure Preferences",
        _adBlockStateFileName
    ];

    public VivaldiSettingBackupStrategy(ICytaLin log) : base(BackupDataType.Setting, _files, log)
    {
    }

    protected override void WriteRestoredFile(string targetPath, byte[] content)
    {
        // The name check is case-sensitive, and a missing AdBlockState is written whole by the
        // base class.
        if (Path.GetFileName(targetPath) != _adBlockStateFileName || !File.Exists(targetPath))
        {
            base.WriteRestoredFile(targetPath, content);
            return;
        }

        byte[] currentContent = File.ReadAllBytes(targetPath);
        File.WriteAllBytes(targetPath, MergeAdBlockState(currentContent, content));
    }

    /// <summary>
    /// Example: current {"a":1,"ad-blocking":X} and backup {"ad-blocking":Y,"b":2} give
    /// {"a":1,"ad-blocking":Y}. Listed keys absent from the backup keep their current values.
    /// Invalid JSON or a non-object root throws from Parse or AsObject.
    /// </summary>
    internal static byte[] MergeAdBlockState(byte[] currentContent, byte[] backupContent)
    {
        JsonObject? currentJson = JsonNode.Parse(currentContent)?.AsObject();
        JsonObject? backupJson = JsonNode.Parse(backupContent)?.AsObject();
        // A literal JSON null in either file makes the backup bytes win unchanged.
        if (currentJson == null || backupJson == null)
            return backupContent;

        foreach (string key in _restoredAdBlockStateKeys.Where(backupJson.ContainsKey))
        {
            // DeepClone is required because a JsonNode can belong to only one parent, so assigning
            // the backup node directly would throw.
            currentJson[key] = backupJson[key]?.DeepClone();
        }

        // The merged object is written back as indented UTF-8, so the current file's original
        // formatting is not kept.
        return Encoding.UTF8.GetBytes(currentJson.ToJsonString(new JsonSerializerOptions
        {
            WriteIndented = true
        }));
    }
}
