using UnityEngine;

namespace Mu3.Foundation
{
    /// <summary>
    /// Asks to confirm a purchase: shows content (which may hold {icon} codes) with Yes and No; Yes
    /// hands data back to the handler.
    /// </summary>
    public static class BuyConfirmPopup
    {
        public static void Show(object data, string content, EventHandler handler)
        {
            Alert.Show(content, string.Empty, Alert.YESNO, data, delegate(uint detail)
            {
                if (detail == Alert.YES && handler != null)
                {
                    handler(data);
                }
            });
        }
    }
}
