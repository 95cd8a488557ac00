/*
 * Applies the skin named in Settings.xml. It loads BaseDirectory\Skins\<name>.xaml as a
 * ResourceDictionary into the control or window. It then sets the element's style from a fixed key
 * in that dictionary.
 */
using System;
using System.Windows.Controls;
using System.Windows;

namespace Infrastructure.Services
{
    public class Skins
    {
        /// <summary>
        /// Loads the skin.
        /// </summary>
        /// <param name="sender">The sender.</param>
        public static void LoadSkin(object sender)
        {
            string style = ApplicationSettings.Skin;
            string path = AppDomain.CurrentDomain.BaseDirectory + @"\Skins\" + style + @".xaml";
            ResourceDictionary resourceDictionary = new ResourceDictionary();
            resourceDictionary.Source = new Uri(path, UriKind.RelativeOrAbsolute);
            // Any UserControl subclass matches; anything else is cast to Window and throws
            // InvalidCastException if it is not one.
            if (sender is UserControl)
            {
                UserControl userControl = (UserControl)sender;
                // The merged dictionaries are cleared first so a new skin replaces the old one
                // instead of stacking on it. This also removes any other merged dictionaries on
                // the element.
                userControl.Resources.MergedDictionaries.Clear();
                userControl.Resources.MergedDictionaries.Add(resourceDictionary);
                // FindResource throws if the skin file has no UserControlStyle key, so every skin
                // file must define it; windows need WindowStyle.
                userControl.Style = (Style)userControl.FindResource("UserControlStyle");
            }
            else
            {
                Window window = (Window)sender;
                window.Resources.MergedDictionaries.Clear();
                window.Resources.MergedDictionaries.Add(resourceDictionary);
                window.Style = (Style)window.FindResource("WindowStyle");
            }
        }
    }
}
