/// <summary>
/// Contract for enabling and disabling item input; OnUpdateControlls has an empty default body.
/// </summary>
public interface IEquippedItemControlls
{ 
    void InitControlls(BTSControlls btsControlls);
    void DisableControlls();

    public void OnUpdateControlls() { }
}
