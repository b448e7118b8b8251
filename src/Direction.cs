/// <summary>
/// Four lowercase directions, implicitly numbered 0 to 3 in declaration order.
/// </summary>
public enum Direction
{
    up,
    down,
    left,
    right
}
