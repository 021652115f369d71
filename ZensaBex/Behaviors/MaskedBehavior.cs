using System.Linq;
using System.Text;
using Xamarin.Forms;

namespace ZensaBex.Behaviors
{
    /// <summary>
    /// Formats the digits typed into an Entry by Mask, where each X takes a digit and every
    /// other character is put in as it stands: with "XX XXX XX XX", "501234567" shows as
    /// "50 123 45 67". Digits beyond the mask are dropped.
    /// </summary>
    public class MaskedBehavior : Behavior<Entry>
    {
        public string Mask { get; set; }

        protected override void OnAttachedTo(Entry entry)
        {
            base.OnAttachedTo(entry);
            entry.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(entry);
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (Entry)sender;
            string digits = new string((e.NewTextValue ?? "").Where(char.IsDigit).ToArray());
            var text = new StringBuilder();
            int next = 0;
            // A mask character is put in only when a digit follows it, so deleting the digit
            // after a space deletes the space too.
            foreach (char maskChar in Mask)
            {
                if (next == digits.Length)
                {
                    break;
                }
                text.Append(maskChar == 'X' ? digits[next++] : maskChar);
            }
            if (entry.Text != text.ToString())
            {
                entry.Text = text.ToString();
            }
        }
    }
}
