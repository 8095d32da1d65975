using System;
using System.Collections.Generic;

namespace TorroVia.Gecko.Helpers
{
    /// <summary>
    /// Text-based edits of user_pref(...) lines in a preference file, without a full parser.
    /// </summary>
    public static class GeckoPreferencesHelper
    {
        public static String GetNewSettingFileString( String settingFileContent, String settingName, Object value ) {
            var phrase = $"user_pref(\"{settingName}\"";

            var position = settingFileContent.IndexOf( phrase );

            if ( position >= 0 ) {
                // Length runs to just past the first ");" after the name, e.g. a match at 10 with
                // ");" at 40 gives 32.
                var length = settingFileContent.IndexOf( ");", position ) - position + 2;

                var userPrefStringToBeRemoved = settingFileContent.Substring( position, length );

                return settingFileContent.Replace( userPrefStringToBeRemoved, GetNewSettingString( settingName, value ) );
            }
            else {
                // Despite the name, this is the first "user_pref", so new lines go before all
                // existing ones; with none, before the last character, or at 0 in an empty file.
                var lastUserPrefEntryPosition = settingFileContent.IndexOf( "user_pref", StringComparison.Ordinal );

                if ( lastUserPrefEntryPosition < 0 )
                    lastUserPrefEntryPosition = Math.Max( settingFileContent.Length - 1, 0 );

                return settingFileContent.Insert( lastUserPrefEntryPosition, GetNewSettingString( settingName, value ) + "\r\n" );
            }
        }

        public static String GetStringSettingValue( String settingFileContent, String settingName, String fallbackValue ) {
            var phrase = $"user_pref(\"{settingName}\",";

            // A miss yields -1 + length, which fails the check below, so the fallback is returned.
            var position = settingFileContent.IndexOf( phrase ) + phrase.Length;

            if ( position >= phrase.Length ) {
                var length = settingFileContent.IndexOf( ");", position ) - position;

                var picPlaceVal = settingFileContent.Substring( position, length ).Trim();

                // Every double quote is stripped, including any inside a string value.
                return picPlaceVal.Replace( "\"", "" );
            }
            else
                return fallbackValue;
        }

        public static List<String> GetSettingStringsByPattern( String settingFileContent, String pattern ) {
            var result = new List<String>();

            var phrase = $"user_pref(\"{pattern}";

            var position = 0;
            var found = 0;

            // The loop ends when IndexOf returns -1.
            while ( found >= 0 ) {
                found = settingFileContent.IndexOf( phrase, position );

                if ( found >= 0 ) {
                    // Takes the line up to the ");" that ends the pref, so a value containing ';'
                    // is kept whole.
                    var lineLength = settingFileContent.IndexOf( ");", found ) - found + 2; // include line end );

                    var settingStringToBeRemoved = settingFileContent.Substring( found, lineLength );

                    result.Add( settingStringToBeRemoved );
                    position = found + lineLength;
                }
            }

            return result;
        }

        public static String DeleteSettingsStringByPattern( String settingFileContent, String pattern ) {
            var phrase = $"user_pref(\"{pattern}";

            var position = 0;
            var found = 0;

            while ( found >= 0 ) {
                found = settingFileContent.IndexOf( phrase, position );

                if ( found >= 0 ) {
                    var lineLength = settingFileContent.IndexOf( ");", found ) - found + 2; // include line end );

                    var settingStringToBeRemoved = settingFileContent.Substring( found, lineLength );

                    settingFileContent = settingFileContent.Replace( settingStringToBeRemoved, "" );

                    // Scanning restarts from 0 because Replace removed every copy and shifted
                    // later offsets.
                    position = 0;
                }
            }

            // Collapses the blank line left behind by each removal.
            settingFileContent = settingFileContent.Replace( Environment.NewLine + Environment.NewLine, Environment.NewLine );

            return settingFileContent;
        }

        public static String InsertSettingsString( String settingFileContent, List<String> settingsStrings ) {
            var lastUserPrefEntryPosition = settingFileContent.IndexOf( "user_pref", StringComparison.Ordinal );

            if ( lastUserPrefEntryPosition < 0 )
                lastUserPrefEntryPosition = Math.Max( settingFileContent.Length - 1, 0 );

            var result = settingFileContent;

            foreach ( var settingString in settingsStrings ) {
                // Each insert goes at the same position, so the strings end up in reverse order.
                result = result.Insert( lastUserPrefEntryPosition, settingString + Environment.NewLine );
            }

            return result;
        }

        /// <summary>
        /// The Parse calls throw when the stored value is not valid for the type, e.g. a quoted or
        /// malformed number.
        /// </summary>
        public static Boolean GetBoolSettingValue( String settingFileContent, String settingName, Boolean fallbackValue ) {
            return Boolean.Parse( GetStringSettingValue( settingFileContent, settingName, fallbackValue.ToString() ) );
        }

        public static Int32 GetIntSettingValue( String settingFileContent, String settingName, Int32 fallbackValue ) {
            return Int32.Parse( GetStringSettingValue( settingFileContent, settingName, fallbackValue.ToString() ) );
        }

        public static Int64 GetLongSettingValue( String settingFileContent, String settingName, Int64 fallbackValue ) {
            return Int64.Parse( GetStringSettingValue( settingFileContent, settingName, fallbackValue.ToString() ) );
        }

        private static String GetNewSettingString( String settingName, Object value ) => $"user_pref(\"{settingName}\", {value});";
    }
}
