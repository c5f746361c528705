/*
 * Builders for the dockable panes' controls: plain text and combo boxes, icons loaded from a
 * stream, tooltips, a one-row grid of buttons and two-column property rows (label, value).
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Alviria.Revit.Utils
{
    public static class ManagePanelUtils
    {
        public static TextBox CreateTextbox()
        {
            return new TextBox { Margin = new Thickness(2.0), VerticalContentAlignment = VerticalAlignment.Center };
        }

        public static ComboBox CreateCombobox()
        {
            return new ComboBox { Margin = new Thickness(2.0), VerticalContentAlignment = VerticalAlignment.Center };
        }

        /// <summary>
        /// Reads the whole stream into the image and closes it, so the file is not kept open.
        /// </summary>
        public static BitmapImage CreateBitmapImageInstance(Stream stream)
        {
            var image = new BitmapImage();
            using (stream)
            {
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
            }
            image.Freeze();
            return image;
        }

        public static Image CreateImage(BitmapImage source, double width, double height)
        {
            return new Image { Source = source, Width = width, Height = height, Stretch = System.Windows.Media.Stretch.Uniform };
        }

        public static ToolTip CreateTooltip(string text)
        {
            return new ToolTip { Content = text };
        }

        /// <summary>
        /// One row, one auto-sized column per button, in the order given.
        /// </summary>
        public static Grid CreateButtonsGrid(Button[] buttons)
        {
            var grid = new Grid { HorizontalAlignment = HorizontalAlignment.Left };
            grid.RowDefinitions.Add(new RowDefinition());
            foreach (var button in buttons)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                AddGridChild(grid, button, 0, grid.ColumnDefinitions.Count - 1);
            }
            return grid;
        }

        /// <summary>
        /// Appends a row to a two-column grid: the title label in column 0, the control in column 1.
        /// </summary>
        public static void AddPropertyToGrid(Grid grid, string title, Control control)
        {
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            int row = grid.RowDefinitions.Count - 1;
            AddGridChild(grid, new Label { Content = title, VerticalAlignment = VerticalAlignment.Center }, row, 0);
            AddGridChild(grid, control, row, 1);
        }

        public static void AddGridChild(Grid grid, UIElement child, int row, int column)
        {
            Grid.SetRow(child, row);
            Grid.SetColumn(child, column);
            grid.Children.Add(child);
        }
    }
}
