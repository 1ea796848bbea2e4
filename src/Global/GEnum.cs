/*
 * Gathers placement and geometry enums inside GEnum: attach and wall-relative directions,
 * auto-adapt axes, box corner datum points, hit corners, size fixing, and layer numbers.
 */
namespace Global
{
    public class GEnum
    {
        public enum AttachDirection
        {
            Forward,
            Back,
            Left,
            Right,
            None,
        }

        public enum AutoAdaptAxis
        {
            x_Axis,
            y_Axis,
            z_Axis,
            xy_Axis,
            xz_Axis,
            yz_Axis,
            xyz_Axis,
            None,
        }

        public enum DXDirAgstTWall
        {
            Right,
            Back,
            Left,
            Forward,
            None,
        }

        public enum DatumPoint
        {
            UpLeftForward,
            UpRightForward,
            UpLeftBack,
            UpRightBack,
            DownLeftForward,
            DownRihtForward,
            DownLeftBack,
            DownRightBack,
            None,
        }

        public enum HitPoint
        {
            RightForward,
            LeftForward,
            RightBack,
            LeftBack,
            None,
        }

        public enum IsAngLine
        {
            False,
            True,
        }

        /// <summary>
        /// Holds the same five names as DXDirAgstTWall but in a different order (Forward is 0 here,
        /// Right is 0 there), so casting a value from one type to the other changes the direction.
        /// </summary>
        public enum JXDirAgstTWall
        {
            Forward,
            Left,
            Back,
            Right,
            None,
        }

        /// <summary>
        /// Values 0, 1, 2, 4 and 5 match Unity's built-in layers; the entries from 8 upward are
        /// only correct if the project's layer settings put the same names at those indices, since
        /// LyMgr looks these names up at runtime instead.
        /// </summary>
        public enum Layer
        {
            Default = 0,
            TransparentFX = 1,
            IgnoreRaycast = 2,
            Water = 4,
            UI = 5,
            WallLayer = 8,
            FloorLayer = 9,
            RoofLayer = 10,
            Jiaju_wall = 11,
            Jiaju_floor = 12,
            Jiaju_roof = 13,
            Tihuan_material = 14,
            DiMianLayer = 15,
            Tool = 16,
            Closet = 17,
            Frame = 18,
            Board = 19,
            JiaoXian = 20,
            JieGou = 21,
            Point = 22,
        }

        public enum SizeFixed
        {
            Adjustment,
            NonAdjustment,
        }

        /// <summary>
        /// These values all lie above 31, outside Unity's 32 layer indices, so none can be used as
        /// a GameObject layer.
        /// </summary>
        public enum TypeLayer
        {
            Frame = 80,
            ClosetFloor = 81,
            ClosetCeil = 82,
            KitchenBox = 83,
            KitchenCeil = 84,
            GroupBoards = 85,
            Door = 86,
            Pillar = 87,
            Handle = 88,
            DoorFrame = 89,
            Drawer = 90,
            Board = 91,
        }
    }
}
