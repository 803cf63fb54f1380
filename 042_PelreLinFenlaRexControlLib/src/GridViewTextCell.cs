/*
 * Displays a string in a templated text box that stays read-only until the user double-clicks,
 * then commits the edited text back to Text when keyboard focus leaves. OnApplyTemplate finds the
 * "editTextBox" and "errorImage" template parts and wires the text box handlers. Until it runs,
 * the property callbacks find null parts and skip, and OnApplyTemplate then copies in the current
 * Text and Error. Return moves focus away to commit, Escape restores the last committed Text, and
 * pasted text is checked through ValidateText, which derived classes can override. A non-blank
 * Error shows the error image with the message as its tooltip.
 */
using System.Dynamic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelreLin.FenlaRex.ControlLib
{
	public class GridViewTextCell : Control
	{
		public static readonly DependencyProperty ErrorProperty = DependencyProperty.Register("Error", typeof(string), typeof(GridViewTextCell), new PropertyMetadata(string.Empty, ErrorPropertyChangedCallback));

		public static readonly DependencyProperty IsReadonlyProperty = DependencyProperty.Register("IsReadonly", typeof(bool), typeof(GridViewTextCell), new PropertyMetadata(false, IsReadonlyChangedCallback));

		public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(GridViewTextCell), new PropertyMetadata(string.Empty, TextChangedCallback));

		protected TextBox textbox;

		protected Image errorImage;

		public GridViewTextCell()
		{
			// Use this to specify a custom default style
			this.DefaultStyleKey = typeof(GridViewTextCell);

			// Register for event when we start double-clicking
			this.MouseDoubleClick += GridViewTextEditCell_MouseDoubleClick;
		}

		public string Error
		{
			get { return (string)GetValue(ErrorProperty); }
			set { SetValue(ErrorProperty, value); }
		}

		public static void ErrorPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is GridViewTextCell cell)
			{
				string newError = e.NewValue as string;
				cell.UpdateErrorVisual(newError);
			}
		}

		public bool IsReadonly
		{
			get { return (bool)GetValue(IsReadonlyProperty); }
			set { SetValue(IsReadonlyProperty, value); }
		}

		public static void IsReadonlyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Acts only when the new value is true and the template part exists.
			if ((d is GridViewTextCell cell) &&
				(cell.textbox != null) &&
				((bool)e.NewValue))
			{
				cell.textbox.IsReadOnly = true;
			}
		}

		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		public static void TextChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Runs on every change of Text, including the write-back from OnTextBoxLostFocus.
			if ((d is GridViewTextCell cell) && (cell.textbox != null)) cell.textbox.Text = e.NewValue?.ToString();
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			this.textbox = GetTemplateChild("editTextBox") as TextBox;
			if (textbox != null)
			{
				// Text set before the template existed is copied here, because TextChangedCallback
				// skipped it.
				textbox.Text = Text;
				textbox.LostKeyboardFocus += OnTextBoxLostFocus;
				textbox.PreviewKeyDown += OnTextBoxPreviewKeyDown;
				textbox.PreviewTextInput += OnTextBoxPreviewTextInput;
				DataObject.AddPastingHandler(textbox, OnTextBoxPasting);
			}
			this.errorImage = GetTemplateChild("errorImage") as Image;
			if (errorImage != null)
			{
				UpdateErrorVisual(Error);
			}
		}

		protected virtual void OnTextBoxPasting(object sender, DataObjectPastingEventArgs e)
		{
			if (e.DataObject.GetDataPresent(typeof(string)))
			{
				string pasted = (string)e.DataObject.GetData(typeof(string)) ?? string.Empty;
				// Builds the text as it would be after the paste: for "abcd" with selection start
				// 1 and length 2, pasting "X" gives "aXd".
				string result = textbox.Text.Remove(textbox.SelectionStart, textbox.SelectionLength).Insert(textbox.SelectionStart, pasted);
				if (!ValidateText(result))
				{
					e.CancelCommand();
				}
			}
			else
			{
				// Clipboard data with no string form is refused.
				e.CancelCommand();
			}
		}

		protected virtual void OnTextBoxPreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			// The default ValidateText accepts everything, so this cancels input only when a
			// subclass overrides it.
			if (!ValidateText(this.textbox.Text))
			{
				e.Handled = true;
			}
		}

		protected virtual void OnTextBoxLostFocus(object sender, RoutedEventArgs e)
		{
			// Locking first means another double-click is needed before the next edit. Assigning
			// Text then reaches TextChangedCallback, which writes the value back into the box.
			textbox.IsReadOnly = true;
			Text = textbox.Text;
		}

		protected virtual void OnTextBoxPreviewKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				// If the user hits Return, we blur so that we persist the new value (if applicable)
				case Key.Return:
					// Moving focus raises LostKeyboardFocus, so OnTextBoxLostFocus commits the
					// value.
					this.Blur();
					e.Handled = true;
					break;

				case Key.Escape:
					// Reset state
					textbox.Text = Text;
					e.Handled = true;
					break;
			}
			base.OnPreviewKeyDown(e);
		}

		protected virtual bool ValidateText(string text)
        {
			// The base rule accepts any text; overrides decide what pasting and typing may
			// produce.
			return true;
		}

		protected void GridViewTextEditCell_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Ignored when the cell is marked IsReadonly or the template has not been applied yet.
			if (this.IsReadonly || this.textbox == null) return;

			textbox.IsReadOnly = false;
		}

		protected void UpdateErrorVisual(string error)
		{
			if (this.errorImage == null) return;

			// A null, empty or whitespace-only error hides the image and clears its tooltip.
			if (!string.IsNullOrWhiteSpace(error))
			{
				this.errorImage.Visibility = Visibility.Visible;
				this.errorImage.ToolTip = error;
			}
			else
			{
				this.errorImage.Visibility = Visibility.Collapsed;
				this.errorImage.ToolTip = string.Empty;
			}
		}

		protected void Blur()
		{
			// Don't think there's a better way
			this.textbox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
		}

	}
}
