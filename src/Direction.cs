// One of the four screen directions.
public enum Direction
{
    left,
    right,
    up,
    down
}
