/*
 * A WPF Image that shows one of two bitmaps keyed by an enabled flag; SetEnabled swaps Source but
 * leaves IsEnabled untouched.
 */
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

/// <summary>
/// Класс картинка для кнопки
/// </summary>
class ImageButton : Image {

    private Dictionary<bool, BitmapImage> img_is_enable;

    /// <summary>
    /// Конструктор
    /// </summary>
    public ImageButton(Dictionary<bool, BitmapImage> imgs)
    {
        SetIMG(imgs);
    }

    /// <summary>
    /// Задает набор переменных картинок включенной и отключенной кнопки
    /// </summary>
    /// <param name="imgs">Набор двух переменных картинок bool картинка_состояние_отключен</param>
    public void SetIMG(Dictionary<bool, BitmapImage> imgs) {

        img_is_enable = imgs;
    }

    public void SetEnabled(bool isEnabled)
    {
        // Throws KeyNotFoundException when the dictionary has no entry for the flag passed in.
        Source = img_is_enable[isEnabled];
    }
}
