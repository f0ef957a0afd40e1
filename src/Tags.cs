/// <summary>
/// Fixed tag name strings returned by read-only properties; BackButtonController compares child
/// button tags with BackButton to choose the button that Escape clicks.
/// </summary>
public static class Tags
{
    public static string StaticCube
    {
        get { return "StaticCube"; }
    }

    public static string Cube
    {
        get { return "Cube"; }
    }

    public static string ShapeCollection
    {
        get { return "ShapeCollection"; }
    }

    public static string Shape
    {
        get { return "Shape"; }
    }

    public static string Message
    {
        get { return "Message"; }
    }

    public static string ObjectLift
    {
        get { return "ObjectLift"; }
    }

    public static string BackButton
    {
        get { return "BackButton"; }
    }
}
