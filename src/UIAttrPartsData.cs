/*
 * Opens UIAttrParts: the sizes of the selected structure (arg_AttrData: x, z, y in mm with their
 * ranges and locks) and which structure it is.
 */
public class UIAttrPartsData : UIData
{
    public MessageDef.OnAttr attr;
    public AttrNameType type;

    public UIAttrPartsData(MessageDef.OnAttr _attr, AttrNameType _type)
    {
        attr = _attr;
        type = _type;
    }
}
