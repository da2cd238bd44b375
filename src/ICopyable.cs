// An object that can make a copy of itself; the generic form names the copied type.
public interface ICopyable
{
    ICopyable Copy();
}

public interface ICopyable<T> : ICopyable
{
}
