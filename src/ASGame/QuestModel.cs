/*
 * Builds a request object that stores the arena id under the key probe_id; the other quest methods
 * have empty bodies, and the class keeps no state between calls.
 */
using UnityEngine;
namespace ASGame
{
    public class QuestModel : Model
    {
        public QuestModel()
        {

        }

        public void RequestOpenQuestView(int arenaId)
        {
            ASObject request = new ASObject();
            request["probe_id"] = arenaId;
        }

        private void GetQuestViewInfo(ASObject response,ASObject request)
        {
        }

        public void QuestArena(int arenaId,int questNum)
        {
        }

        private void GetQuestArena(ASObject response, ASObject request)
        {
        }

    }
}
