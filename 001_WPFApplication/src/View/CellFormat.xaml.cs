using System.Windows;
using System.Windows.Controls;
using WPFApplication.ViewModel;

namespace WPFApplication.View {
	public partial class CellFormat : Window {
		public CellFormat(Item item) {
			InitializeComponent();
			// Child elements inherit this item as their binding source.
			DataContext = item;
		}

		private void OKButton_Click(object sender, RoutedEventArgs e) {
			// Enter on the default button leaves the focus in the box: moving it writes the box.
			((Button)sender).Focus();
			DialogResult = true;
		}
	}
}
