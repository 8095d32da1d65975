/*
 * Sets an application-wide override cursor, Wait by default, until Dispose clears it rather than
 * restoring an earlier one; with a logger, start and end are logged under the caller's member
 * name.
 */
#region

using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using AbLog.Commons.Interfaces;
using AbLog.Commons;

#endregion

namespace AntiBrowserSpy.Helpers;

public sealed class WaitCursor : System.IDisposable
{
    private readonly IAbLog? _log;
    private readonly string? _description;

    public WaitCursor(IAbLog? logger = null, Cursor? cursor = null, [CallerMemberName] string? description = null)
    {
        cursor ??= Cursors.Wait;

        // Without both a logger and a description, _log stays null and Dispose logs nothing.
        if (logger != null && !string.IsNullOrEmpty(description))
        {
            _log = logger;
            _description = description;
            _log?.Info($"< {_description} >");
        }

        Mouse.OverrideCursor = cursor;
    }

    public void Dispose()
    {
        _log?.Info($"</ {_description} >");
        Mouse.OverrideCursor = null;
    }
}
