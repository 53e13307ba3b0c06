using System.Collections;

/// <summary>
/// The list behind a list view (UIListContent.DataProvider, UIListLayout.DataProvider): an
/// ArrayList that tells the views showing it when it changes. Adding, inserting, removing,
/// clearing, sorting and reversing redraw the whole list; UpdateItem redraws the one row that
/// shows the item.
/// </summary>
public class ListCollection : ArrayList
{
    /// <summary>
    /// Order of two items for Sort: negative, zero or positive.
    /// </summary>
    public delegate int CompareFunc(object a, object b);

    /// <summary>
    /// Raised after a change: with the item for UpdateItem, with null when the whole list changed.
    /// </summary>
    public event EventHandler onChange;

    public ListCollection()
    {
    }

    public ListCollection(ICollection items) : base(items)
    {
    }

    public override int Add(object value)
    {
        int index = base.Add(value);
        Changed(null);
        return index;
    }

    public override void Insert(int index, object value)
    {
        base.Insert(index, value);
        Changed(null);
    }

    /// <summary>
    /// Inserts the items of a collection (a page of items) at index, in their order.
    /// </summary>
    public void Insert(int index, ICollection items)
    {
        base.InsertRange(index, items);
        Changed(null);
    }

    public override void RemoveAt(int index)
    {
        base.RemoveAt(index);
        Changed(null);
    }

    public override void Clear()
    {
        base.Clear();
        Changed(null);
    }

    public override void Sort(int index, int count, IComparer comparer)
    {
        base.Sort(index, count, comparer);
        Changed(null);
    }

    public void Sort(CompareFunc compare)
    {
        Sort(new FuncComparer(compare));
    }

    public override void Reverse(int index, int count)
    {
        base.Reverse(index, count);
        Changed(null);
    }

    /// <summary>
    /// Tells the views that an item of the list changed in place.
    /// </summary>
    public void UpdateItem(object item)
    {
        if (Contains(item))
        {
            Changed(item);
        }
    }

    private void Changed(object item)
    {
        if (onChange != null)
        {
            onChange(item);
        }
    }

    private class FuncComparer : IComparer
    {
        private CompareFunc mCompare;

        public FuncComparer(CompareFunc compare)
        {
            mCompare = compare;
        }

        public int Compare(object a, object b)
        {
            return mCompare(a, b);
        }
    }
}
