/// <summary>
/// Contract for objects that can be asked to refresh themselves.
/// </summary>
public interface IQMTarget
{
    void refresh();
}
