/// <summary>
/// Enums choosing a drag's axis and one of four drag effects.
/// </summary>
public enum DragDirection
{
    Horizontal,
    Vertical
}

public enum DragEffect
{
    NoInertia,
    InertiaAndSpring,
    InertiaAndSpringAndCenter,
    FastMove
}
