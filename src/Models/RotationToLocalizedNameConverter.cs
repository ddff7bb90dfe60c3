/*
 * WPF value converter that maps Rotation values to localized display names from the resources. For
 * an IEnumerable target it returns the whole dictionary, and for a string target it returns a
 * single name. Any other request returns the value unchanged, and ConvertBack does no reverse
 * lookup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using PDFCombiner.Resources;

namespace PDFCombiner.Models
{
    public class RotationToLocalizedNameConverter : IValueConverter
    {
        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {

            // The dictionary is built afresh on each call from the resource strings.
            var localizedRotationDictionary = new Dictionary<Rotation, string>
            {
                {Rotation.None, Resources.Resources.RotationToLocalizedNameConverter_Convert_None},
                {Rotation.Clockwise90Degrees, Resources.Resources.RotationToLocalizedNameConverter_Convert_Clockwise90degrees},
                {Rotation.Clockwise180Degrees, Resources.Resources.RotationToLocalizedNameConverter_Convert_Clockwise180degrees},
                {Rotation.CounterClockwise90Degrees, Resources.Resources.RotationToLocalizedNameConverter_Convert_Counterclockwise90degrees}
            };

            // This is an exact type comparison, so targets such as IList or IEnumerable<T> do not
            // match and fall through.
            if (targetType == typeof(IEnumerable))
            {
                return localizedRotationDictionary;
            }

            if (value is Rotation rotation)
            {
                if (targetType == typeof(string))
                {
                    // The indexer throws KeyNotFoundException for any Rotation value outside the
                    // four keys above.
                    return localizedRotationDictionary[rotation];
                }
            }

            return value;
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            return value;
        }
    }
}
