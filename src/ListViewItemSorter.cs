using System;
using System.Collections;
using System.Windows.Forms;
using Privifen.Vanguard.ServiceContract.Data;

namespace Privifen.Vanguard.VFC3000Updater
{
	/// <summary>
	/// Sorter of list view items.
	/// </summary>
	/// <remarks>AlternativeAlphabetAddress is treated as a string because we do not want a blank to convert to an integer 0.</remarks>
	public class ListViewItemSorter : IComparer
	{
		private readonly Type[] columnTypes;
		private int columnToSortBy;

		public int ColumnToSortBy
		{
			get
			{
				return columnToSortBy;
			}
			set
			{
				// Setting the same column again flips the direction; a new column always starts
				// ascending.
				if (value == columnToSortBy)
				{
					ReverseSortOrder();
				}
				else
				{
					ListViewSortOrder = SortOrder.Ascending;
					columnToSortBy = value;
				}
			}
		}

		public SortOrder ListViewSortOrder { get; set; }

		public ListViewItemSorter(params Type[] columnTypes)
		{
			this.columnTypes = columnTypes;
			ListViewSortOrder = SortOrder.Ascending;
		}

		/// <summary>
		/// Compares two values and returns a value that indicates whether the first value is less than, equal to, or greater than the second value.
		/// </summary>
		/// <param name="ListViewItemOne">The first object to be compared.</param>
		/// <param name="ListViewItemTwo">The second object to be compared.</param>
		/// <returns>A value that indicates whether the first argument is less than, equal to, or greater than the second.</returns>
		public int Compare(object ListViewItemOne, object ListViewItemTwo)
		{
			var itemOne = (ListViewItem) ListViewItemOne;
			var itemTwo = (ListViewItem) ListViewItemTwo;

			int direction;
			if (ListViewSortOrder == SortOrder.Descending)
			{
				direction = -1;
			}
			else
			{
				direction = 1;
			}

			// If either cell is "N/A", the pair is compared as text so the numeric and date
			// parsing below is not run on it.
			if (itemOne.SubItems[columnToSortBy].Text == "N/A" || itemTwo.SubItems[columnToSortBy].Text == "N/A")
			{
				return direction * String.Compare(itemOne.SubItems[columnToSortBy].Text, itemTwo.SubItems[columnToSortBy].Text);
			}

			if (columnTypes[columnToSortBy] == typeof(int))
			{
				// The difference of the two values is used as the result; only its sign matters to
				// the sorter.
				return direction * (Convert.ToInt32(itemOne.SubItems[columnToSortBy].Text) -
									Convert.ToInt32(itemTwo.SubItems[columnToSortBy].Text));
			}

			if (columnTypes[columnToSortBy] == typeof(double))
			{
				// Values are scaled by 100 and truncated, so differences under 0.01 count as
				// equal, e.g. 1.234 and 1.239 give 123.4 - 123.9 = -0.5, which becomes 0.
				return direction * ((int)((Convert.ToDouble(itemOne.SubItems[columnToSortBy].Text) * 100) -
								(Convert.ToDouble(itemTwo.SubItems[columnToSortBy].Text) * 100)));
			}

			if (columnTypes[columnToSortBy] == typeof(decimal))
			{
				return direction * ((int)((Convert.ToDecimal(itemOne.SubItems[columnToSortBy].Text) * 100) -
								(Convert.ToDecimal(itemTwo.SubItems[columnToSortBy].Text) * 100)));
			}

			if (columnTypes[columnToSortBy] == typeof(DateTime))
			{
				return direction * (DateTime.Compare(GetDateTimeFromString(itemOne.SubItems[columnToSortBy].Text),
									GetDateTimeFromString(itemTwo.SubItems[columnToSortBy].Text)));
			}

			if (columnTypes[columnToSortBy] == typeof(ErrorNtcip))
			{
				return direction * (GetItemStatusErrorValue(itemOne) - GetItemStatusErrorValue(itemTwo));
			}

			if (columnTypes[columnToSortBy] == typeof(Boolean))
			{
				return direction * (GetBoolValue(itemOne) - GetBoolValue(itemTwo));
			}

			return direction * String.Compare(
				itemOne.SubItems[columnToSortBy].Text,
				itemTwo.SubItems[columnToSortBy].Text);
		}

		/// <summary>
		/// Ranks a cell with no tag as 0, a tag with a nonzero ShortError as 1 and a tag with
		/// ShortError 0 as 2.
		/// </summary>
		private int GetItemStatusErrorValue(ListViewItem item)
		{
			if (item.SubItems[columnToSortBy].Tag == null)
			{
				return 0;
			}

			return ((ErrorNtcip) item.SubItems[columnToSortBy].Tag).ShortError == 0 ? 2 : 1;
		}

		/// <summary>
		/// An empty cell falls back to a bool in its Tag. Text that does not parse as a bool ranks
		/// like false, so both map to -1.
		/// </summary>
		private int GetBoolValue(ListViewItem item)
		{
			int value;
			if (String.IsNullOrEmpty(item.SubItems[columnToSortBy].Text))
			{
				if (item.SubItems[columnToSortBy].Tag is bool)
				{
					var tag = (bool)item.SubItems[columnToSortBy].Tag;
					value = tag ? 1 : -1;
				}
				else
				{
					value = -1;
				}
			}
			else
			{
				bool textValue;
				Boolean.TryParse(item.SubItems[columnToSortBy].Text, out textValue);
				value = textValue ? 1 : -1;
			}
			return value;
		}

		private DateTime GetDateTimeFromString(string text)
		{
			DateTime dt;
			// Text that fails to parse yields DateTime.MinValue, so such rows sort as the
			// earliest.
			DateTime.TryParse(text, out dt);
			return dt;
		}

		private void ReverseSortOrder()
		{
			if (ListViewSortOrder == SortOrder.Ascending)
			{
				ListViewSortOrder = SortOrder.Descending;
			}
			else
			{
				ListViewSortOrder = SortOrder.Ascending;
			}
		}
	}
}
