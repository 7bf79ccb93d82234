/*
 * Dialog for three display settings, icon size, font size and item height, each edited on a slider
 * seeded from the caller's current values. Labels next to the sliders show each value rounded to a
 * whole number and refresh on every change. Only Apply fills the three properties, so the caller
 * should read them only after ShowDialog returns true; Cancel leaves them at 0.
 */
using System.Windows;

namespace ProcessGoWithDrag
{
    public partial class ConfigWindow : Window
    {
        public double IconSize { get; private set; }
        public double FontSize { get; private set; }
        public double ItemHeight { get; private set; }
        public ConfigWindow(double currentIconSize, double currentFontSize, double currentItemHeight)
        {
            InitializeComponent();

            IconSizeSlider.Value = currentIconSize;
            FontSizeSlider.Value = currentFontSize;
            ItemHeightSlider.Value = currentItemHeight;

            // The ValueChanged handlers are attached only below, so this call fills the labels for
            // the seeded values.
            UpdateDisplay();

            IconSizeSlider.ValueChanged += Slider_ValueChanged;
            FontSizeSlider.ValueChanged += Slider_ValueChanged;
            ItemHeightSlider.ValueChanged += Slider_ValueChanged;
        }
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateDisplay();
        }

        private void UpdateDisplay()
        {
            IconSizeText.Text = IconSizeSlider.Value.ToString("0");
            FontSizeText.Text = FontSizeSlider.Value.ToString("0");
            ItemHeightText.Text = ItemHeightSlider.Value.ToString("0");
        }

        private void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            IconSize = IconSizeSlider.Value;
            FontSize = FontSizeSlider.Value;
            ItemHeight = ItemHeightSlider.Value;

            DialogResult = true;
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
