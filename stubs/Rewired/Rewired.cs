// Stand-in for the Rewired input library, written for this project (Rewired is not available here).
// Every player reads the same named axes and buttons as the UnityEngine.Input stand-in.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        public static bool isReady => true;
        public static PlayerHelper players { get; } = new PlayerHelper();

        public sealed class PlayerHelper
        {
            readonly Dictionary<int, Player> byId = new Dictionary<int, Player>();

            internal PlayerHelper() { }

            // The same Player for the same id.
            public Player GetPlayer(int playerId)
            {
                if (!byId.TryGetValue(playerId, out Player p)) byId[playerId] = p = new Player(playerId);
                return p;
            }
        }
    }

    public class Player
    {
        public int id { get; }
        public string name { get; }

        internal Player(int id) { this.id = id; name = "Player" + id; }

        public float GetAxis(string actionName) => Input.GetAxis(actionName);
        public bool GetButton(string actionName) => Input.GetButton(actionName);
        public bool GetButtonDown(string actionName) => Input.GetButtonDown(actionName);
        public bool GetButtonUp(string actionName) => Input.GetButtonUp(actionName);
    }
}

namespace Rewired.Data
{
    // Gun imports Rewired.Data but uses nothing from it; one small type makes the namespace exist.
    public class UserData { }
}
