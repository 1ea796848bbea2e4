/*
 * Enums of the panels.
 * FeedBackType: the kind of a feedback message. WelcomeType: the welcome panel's buttons, in the
 * order of its btn[] array (the value is the index). TipsType: the button layout of UICommonTips.
 * EditorType: which editor UICommEditor shows (tiles).
 * ClassificationID and LineAttribute are only stored and copied; no member is read.
 */
public enum FeedBackType
{
    WenTi,
    GaiShan,
    Other,
}

public enum WelcomeType
{
    example = 0,
    video,
    DrawHuxing,
    searchHuxing,
    importCAD,
    lingmutu,
}

public enum TipsType
{
    softUpdate,
    saveAndQuit,
    sureAndCancel,
}

public enum EditorType
{
    tile,
}

public enum ClassificationID
{
}

public enum LineAttribute
{
}
