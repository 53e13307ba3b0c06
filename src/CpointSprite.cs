using UnityEngine;

namespace ALRITRA.Plugins
{
    /// <summary>
    /// A checkpoint node on the dungeon map. Shows the node's head and its stars (0 to 3) and marks a
    /// node not yet reachable as locked; the map handles the tap.
    /// </summary>
    public class CpointSprite : MonoBehaviour
    {
        public void Set(string headIcon, int stars, bool locked)
        {
            UnityHelper.GetSprite(transform, "Head").spriteName = headIcon;
            for (int i = 1; i <= 3; i++)
            {
                GameObject star = UnityHelper.GetObject(transform, "Star" + i);
                if (star != null)
                {
                    star.SetActive(i <= stars);
                }
            }
            UnityHelper.GetObject(transform, "Lock").SetActive(locked);
        }
    }
}
