/// <summary>
/// Empty class with no members; it holds no state.
/// </summary>
public class ModelAttribute_WallPaper
{
}
