namespace ALDARIO.Combivis.Utilities.Update.GUI
{
	using System;
	using System.Collections;
	using System.Globalization;
	using System.Windows.Data;
	using System.Linq;
	
	/// <summary>
	/// Called by WPF-Binding to transform source-collection to target Boolean-value.
	/// </summary>
	public class SelectionBoolConverter : IValueConverter
	{
		/// <summary>
		/// Is called to convert <see cref="IList"/> to <see cref="bool"/>, for Binding update targets.
		/// </summary>
		/// <returns>true: if all components in collection are selected for update, false: otherwise.</returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// The group header checkbox binds Items here, so value is the group's item list; an
			// empty group yields true because All holds on no elements. Every item must implement
			// IUpdateComponent or the cast throws.
			return ((IList)value).Cast<IUpdateComponent>().All(c => c.UpdateComponentSelected);
		}

		/// <summary>
		/// Is never called, not supported.
		/// </summary>
		/// <exception cref="NotSupportedException">Not supported conversion, throws always.</exception>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Bindings using this converter are OneWay; the header checkbox writes selections in
			// its Click handler instead.
			throw new NotSupportedException();
		}
	}
}
