using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BraviRo
{
    /// <summary>
    /// Turns a profile picture into an image: the picture's name in Project.ImageFolder (".png"),
    /// or a full path. A mode number "0".."2", shown where a profile has no picture, gives
    /// the application resource "ProfileIcon0".."ProfileIcon2". Anything else gives null.
    /// </summary>
    [ValueConversion(typeof(string), typeof(ImageSource))]
    public class NameToImagePathConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string name = value as string;
            if (String.IsNullOrEmpty(name))
                return null;

            string path = Path.IsPathRooted(name) ? name : Project.ImageFolder + name + ".png";
            if (File.Exists(path))
            {
                try
                {
                    // Loaded at once, so that the file stays free to be replaced or deleted.
                    BitmapImage image = new BitmapImage();
                    image.BeginInit();
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.UriSource = new Uri(Path.GetFullPath(path));
                    image.EndInit();
                    return image;
                }
                catch (Exception)
                {
                    return null;
                }
            }

            if (Application.Current != null)
                return Application.Current.TryFindResource("ProfileIcon" + name) as ImageSource;
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
