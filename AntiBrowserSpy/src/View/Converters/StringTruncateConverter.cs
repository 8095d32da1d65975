using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;

namespace AntiBrowserSpy.View.Converters
{
    /// <summary>
    /// Shortens a backslash-separated path to roughly the character count given as the converter
    /// parameter, replacing the longest middle directories with a single "...".
    /// </summary>
    public class StringTruncateConverter : IValueConverter
    {
        /// <summary>
        /// Changes 
        /// 
        /// C:\Projects\Example\Solution\View\Example.Backup.View\Example.Backup.View\MainWindow.xaml
        ///
        /// to 
        ///
        /// 'C:\Projects\Example\Solution\View...\MainWindow.xaml'
        /// 
        /// so that it fits into a restricted GUI space 
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            //needed variables
            StringBuilder sb = new StringBuilder();
            bool changed = false;
            string path = (string)value;
            // The parameter is required and must parse as an integer; a null or non-numeric
            // parameter throws here.
            int availablePathLength = int.Parse(parameter.ToString());
            // Example: a 60-character path with a limit of 40 gives diff 20, meaning 20 characters
            // must go.
            int diff = path.Length - availablePathLength;

            if (diff >= 0)
            {
                //get each directory level
                string[] levels = path.Split('\\');

                // Fewer than three parts means there is no middle directory to drop, so characters
                // are cut from the centre of the whole string instead.
                if (levels.Length < 3) // cut in the middle if no further split lower is possible
                {
                    int middle = path.Length / 2;
                    // Removes diff characters centred on the midpoint; for a 30-character string
                    // with diff 6, characters 12 to 17 are removed.
                    string cutout = path.Remove(middle - (diff / 2), diff);
                    sb.Append(cutout.Substring(0, cutout.Length / 2)).Append("...").Append(cutout.Substring(cutout.Length / 2));
                    changed = true;
                }
                else
                {
                    //pair each with the index
                    int[] levelLength = new int[levels.Length];
                    // Index 0 (drive) and the last index (file name) keep length 0, so they sort
                    // to the front and are never the first ones chosen.
                    for (int i = 1; i < levels.Length - 1; i++)
                        levelLength[i] = levels[i].Length;

                    // Sorting carries each directory index along with its length, so the indices
                    // stored below are directory indices.
                    int[] levelIndex = new int[levels.Length];
                    for (int i = 0; i < levelIndex.Length; i++)
                        levelIndex[i] = i;
                    Array.Sort(levelLength, levelIndex);

                    List<int> cutIndices = new List<int>();

                    // Takes lengths from the largest down until their sum covers diff.
                    for (int i = levelLength.Length - 1; i >= 0; i--)
                    {
                        diff -= levelLength[i];
                        cutIndices.Add(levelIndex[i]); //save index of directory which can be cut
                        if (diff <= 0)
                            break;
                    }

                    sb.Append(levels[0]).Append("\\"); //drive

                    //add directories again & insert '...' if more than 2 can be truncated
                    for (int i = 1; i < levels.Length - 1; i++)
                    {
                        // Every directory whose index is in cutIndices is left out; only the first
                        // of them is written as "...".
                        if (!cutIndices.Contains(i)) //full dir - OR not enough space is left
                        {
                            sb.Append(levels[i]).Append("\\");
                        }
                        else if (!changed) //directory which is going to be cut down; replace an arbitrary amount of directories with '...'
                        {
                            changed = true;
                            sb.Append("...").Append("\\");
                        }
                        //no else; 
                        //only ONE '...' should be placed in the string
                    }
                    sb.Append(levels[levels.Length - 1]); //filename
                }
            }

            // Also reached when the path is shorter than the limit (diff below zero), returning
            // the input unchanged.
            if (!changed) //if nothing should be changed - return the original value
                return (string)value;
            return sb.ToString(); //the returned value should be the new string
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
