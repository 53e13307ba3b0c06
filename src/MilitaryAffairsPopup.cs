using System.Collections;

namespace Phantom
{
    /// <summary>
    /// Actions on one guild member (add friend, appoint, kick, chat, leave ...): the management menu
    /// titled with the member's name; the handler gets the chosen ctype and the member.
    /// </summary>
    public static class MilitaryAffairsPopup
    {
        public static void Show(ArrayList buttons, FamilyMemberInfoValue member, TypeEventHandler handler)
        {
            ManagementPopup.Open("MilitaryAffairsPopup", buttons, member, handler);
        }
    }
}
