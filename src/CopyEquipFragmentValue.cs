/// <summary>
/// copy reads etid, item_id and num from an EquipFragmentValue; GetEquipFragmentValue returns a new
/// CopyEquipFragmentValue holding the same three fields.
/// </summary>
public class CopyEquipFragmentValue : EquipItemValue
{
    public void copy(object value)
    {
        EquipFragmentValue fragment = value as EquipFragmentValue;
        // A null argument or any other type leaves the fields unchanged.
        if (fragment != null)
        {
            base.etid = fragment.etid;
            base.item_id = fragment.item_id;
            base.num = fragment.num;
        }
    }

    public CopyEquipFragmentValue GetEquipFragmentValue()
    {
        CopyEquipFragmentValue fragment = new CopyEquipFragmentValue();
        fragment.etid = base.etid;
        fragment.item_id = base.item_id;
        fragment.num = base.num;
        return fragment;
    }
}
