// Stand-in for Android.Widget and Android.Text (Xamarin.Android): the views HoldemUpdater and the
// text-input dialog use, and the input filter and types of an EditText.
using Android.Content;
using Android.Text;
using Android.Views;

namespace Android.Widget
{
	public class TextView : View
	{
		public TextView(Context context) : base(context)
		{
		}

		public virtual string Text { get; set; } = "";
	}

	public class EditText : TextView
	{
		IInputFilter[] filters = new IInputFilter[0];
		string text = "";

		public EditText(Context context) : base(context)
		{
		}

		public override string Text
		{
			get => text;
			set
			{
				foreach (IInputFilter f in filters)
					value = f.Filter(value);
				text = value;
			}
		}

		public InputTypes InputType { get; set; }

		public void SetFilters(IInputFilter[] filters) => this.filters = filters;

		// The terminal has no cursor or focus to move.
		public void SetSelection(int index)
		{
		}

		public bool RequestFocus() => true;
	}

	public class ProgressBar : View
	{
		public ProgressBar(Context context) : base(context)
		{
		}

		public int Progress { get; set; }
		public int Max { get; set; }
	}
}

namespace Android.Text
{
	public interface IInputFilter
	{
		string Filter(string text);
	}

	public class InputFilterLengthFilter : IInputFilter
	{
		readonly int max;

		public InputFilterLengthFilter(int max) => this.max = max;

		public string Filter(string text) => text.Length > max ? text.Substring(0, max) : text;
	}

	[System.Flags]
	public enum InputTypes
	{
		ClassText = 0x1,
		ClassNumber = 0x2,
		TextVariationPassword = 0x80,
		NumberFlagDecimal = 0x2000,
	}
}
