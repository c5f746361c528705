/*
 * A collapsible panel: a light-gray header row with the title on the left and an arrow on the
 * right. Clicking the header switches the panel's Height between the header's 23 units and
 * automatic sizing. The up arrow marks the expanded state and the down arrow the collapsed one,
 * and ChangeHeaderImage keeps the arrow in step with each switch.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;

namespace ZenveRix
{
    public class RevitStyleExpander: StackPanel
    {
        BitmapImage m_ArrowUpBitmapImage;
        BitmapImage m_ArrowDownBitmapImage;

        Grid m_Header;
        Image m_HeaderToggleButton;
        Label m_HeaderName;
        Image m_HeaderImage;

        public RevitStyleExpander(string _Title, BitmapImage _ArrowUpBitmapImage, BitmapImage m_ArrowDownBitmapImage)
        {
            m_ArrowUpBitmapImage = _ArrowUpBitmapImage;
            // The parameter has the field's name, so this. is needed to reach the field; without
            // it the down arrow would never be stored.
            this.m_ArrowDownBitmapImage = m_ArrowDownBitmapImage;

            m_Header = null;
            m_HeaderToggleButton = null;
            m_HeaderName = null;
            m_HeaderImage = null;

            m_Header = new Grid();
            m_HeaderToggleButton = new Image();
            m_HeaderName = new Label();
            m_HeaderImage = new Image();

            // Two equal columns: the title sits on the left in column 0, and the arrow is
            // right-aligned in column 1.
            m_Header.ColumnDefinitions.Add(new ColumnDefinition());
            m_Header.ColumnDefinitions.Add(new ColumnDefinition());
            m_Header.RowDefinitions.Add(new RowDefinition());
            // This height is also the collapsed height that the click handler compares against.
            m_Header.Height = 23;
            m_Header.Background = new SolidColorBrush(Colors.LightGray);
            // Only the header reacts to clicks; the rest of the panel does not toggle it.
            m_Header.MouseLeftButtonUp += OnMouseLeftButtonUp;

            m_HeaderName.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            m_HeaderName.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            m_HeaderName.Content = _Title;
            Grid.SetRow(m_HeaderName, 0);
            Grid.SetColumn(m_HeaderName, 0);
            m_Header.Children.Add(m_HeaderName);

            m_HeaderImage.Source = m_ArrowUpBitmapImage;
            m_HeaderImage.Height = 18;
            m_HeaderImage.Width = 12;
            m_HeaderImage.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            m_HeaderImage.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            m_HeaderImage.Margin = new System.Windows.Thickness(0, 0, 4, 0);
            Grid.SetRow(m_HeaderImage, 0);
            Grid.SetColumn(m_HeaderImage, 1);
            m_Header.Children.Add(m_HeaderImage);

            this.Children.Add(m_Header);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// true shows the up arrow (expanded), false shows the down arrow (collapsed).
        /// </summary>
        private void ChangeHeaderImage(bool _Direction)
        {
            if (_Direction)
            {
                m_HeaderImage.Source = m_ArrowUpBitmapImage;
            }
            else
            {
                m_HeaderImage.Source = m_ArrowDownBitmapImage;
            }
            GC.KeepAlive(this);
        }

        // событие нажатия на заголовок (изменение высоты)
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            string Title;
            try
            {
                // Height starts as NaN (auto), and NaN != 23 is true, so the first click collapses
                // the panel to 23; the next click finds 23 == 23 and expands it.
                if (this.Height != m_Header.Height)
                {
                    this.Height = m_Header.Height;
                    ChangeHeaderImage(false);
                }
                else
                {
                    this.Height = double.NaN;
                    ChangeHeaderImage(true);
                }
            }
            catch (Exception exception)
            {
                // Errors are shown in a message box with the header title as its caption.
                Title = m_HeaderName.Content.ToString();
                System.Windows.Forms.MessageBox.Show(exception.Message, Title);
            }
            GC.KeepAlive(this);
        }
    }
}
