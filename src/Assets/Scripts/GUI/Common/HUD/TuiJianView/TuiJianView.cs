/*
 * Declares an empty class inside its namespace, with no members.
 */
namespace Assets.Scripts.GUI.Common.HUD.TuiJianView
{
    class TuiJianView
    {
    }
}
