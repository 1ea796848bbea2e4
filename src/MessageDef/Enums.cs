/*
 * Enums carried by the messages.
 * EditHandleType: what a handle edit does. AdvParameters: the advanced parameters of a cabinet.
 * UICommonAttribute names each parameter's row after its number and parses it back, so a member's
 * number only has to stay unique.
 */
namespace MessageDef
{
    public enum EditHandleType
    {
        add,
        delete,
        editor,
    }

    public enum AdvParameters
    {
        sideState,
        adjustableInLeftSide,
        adjustableInRightSide,
        lowerCabinetHeight,
        topSealHeight,
        cushionStructure,
        leftColumn,
        rightColumn,
        bothOfHeight,
        bothOfDepth,
        topCabHeight,
        kickingHeight,
        angularLine,
        backplane,
        cornorCutWidth,
        cornorCutDepth,
    }
}
