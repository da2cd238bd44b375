/*
 * Base behaviour for equipped items that read input from one named action map. A subclass sets the
 * map name with InitActionMapID before controls arrive. InitControlls then finds and enables that
 * map, keeps the controls and calls OnEquip. Each LateUpdate calls OnInputUpdate only while the
 * game is unpaused and controls are held. DisableControlls clears both references, which stops
 * these updates.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class EquipItemInput : MonoBehaviour
{
    private string actionMapID;
    private InputActionMap actionMap;

    protected GameControlls gameControlls;
    public bool ControllsEngaged { get { return gameControlls != null; } }

    protected void InitActionMapID(string NameID)
    {
        actionMapID = NameID;
    }

    public virtual void InitControlls(GameControlls controlls)
    {
        gameControlls = controlls;
        // The second argument makes FindActionMap throw when no map has this name, so
        // InitActionMapID must have run first.
        actionMap = gameControlls.asset.FindActionMap(actionMapID, true);
        actionMap.Enable();

        OnEquip();
    }

    public virtual void DisableControlls()
    {
        actionMap.Disable();
        actionMap = null;
        gameControlls = null;
    }
    
    protected virtual void LateUpdate()
    {
        if (Game.Paused)
        {
            return;
        }

        if (ControllsEngaged)
        {
            OnInputUpdate();
        }
    }

    protected virtual void OnEquip()
    {

    }

    protected virtual void OnInputUpdate()
    {

    }
}
