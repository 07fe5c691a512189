using System.Windows;
using WPFApplication.ViewModel;

namespace WPFApplication.View {
	public partial class CellFormat : Window {
		public CellFormat(Item item) {
			InitializeComponent();
			// Child elements inherit this item as their binding source.
			DataContext = item;
		}

		private void OKButton_Click(object sender, RoutedEventArgs e) {
			DialogResult = true;
		}
	}
}
