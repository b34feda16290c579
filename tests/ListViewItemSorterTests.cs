namespace Privifen.Vanguard.VFC3000Updater.Tests
{
	using System;
	using System.Windows.Forms;
	using Xunit;

	public class ListViewItemSorterTests
	{
		[Fact]
		public void CellsCompareByTheirColumnType()
		{
			var sorter = new ListViewItemSorter(typeof(int), typeof(DateTime));

			// An int column compares values, not text; "N/A" compares as text instead of failing.
			Assert.True(sorter.Compare(Item("9", string.Empty), Item("10", string.Empty)) < 0);
			Assert.True(sorter.Compare(Item("N/A", string.Empty), Item("10", string.Empty)) > 0);

			// A new column starts ascending; a blank or unparseable date sorts earliest.
			sorter.ColumnToSortBy = 0;
			sorter.ColumnToSortBy = 1;
			var earlier = new DateTime(2026, 1, 1, 8, 0, 0).ToString();
			var later = new DateTime(2026, 1, 2, 8, 0, 0).ToString();
			Assert.True(sorter.Compare(Item("0", earlier), Item("0", later)) < 0);
			Assert.True(sorter.Compare(Item("0", string.Empty), Item("0", earlier)) < 0);
			Assert.True(sorter.Compare(Item("0", "not a date"), Item("0", earlier)) < 0);
		}

		private static ListViewItem Item(params string[] cells)
		{
			return new ListViewItem(cells);
		}
	}
}
