/*
 * Mutable list entry pairing a checked flag and display name with one cleaning data type, all set
 * in the constructor.
 */
using TorroVia.Core.Enums;

namespace AntiBrowserSpy.Model
{
    public class CleaningDataTypeListItem
    {
        public bool IsChecked { get; set; }
        public string Name { get; set; }
        public CleaningDataType CleaningDataType { get; set; }

        public CleaningDataTypeListItem(bool isChecked, string name, CleaningDataType cleaningDataType)
        {
            IsChecked = isChecked;
            Name = name;
            CleaningDataType = cleaningDataType;
        }
    }
}
