/*
 * Shows a cursor application-wide for the lifetime of a using block. The constructor sets
 * Mouse.OverrideCursor, using the wait cursor unless another is passed, and Dispose resets it to
 * null. When a logger and a caller name are both given, opening and closing tags with that name
 * are logged around the block.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using AbLog.Commons.Interfaces;

namespace AntiBrowserSpy.Helper
{
    public class WaitCursor : IDisposable
    {
        private readonly IAbLog _log;
        private readonly string _description;

        public WaitCursor(IAbLog logger = null, Cursor cursor = null,
            [CallerMemberName] string description = null)
        {
            cursor = cursor ?? Cursors.Wait;

            if (logger != null && !string.IsNullOrEmpty(description))
            {
                this._log = logger;
                this._description = description;
                this._log?.Info($"< {this._description} >");
            }

            Mouse.OverrideCursor = cursor;
        }

        public void Dispose()
        {
            this._log?.Info($"</ {this._description} >");
            Mouse.OverrideCursor = null;
        }
    }
}
