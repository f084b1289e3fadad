/*
 * On scene init, shows a barrier door as already closed unless the saved game lists its barrier as
 * open.
 */
using UnityEngine;

[System.Serializable]
public class NicoDoorBarrier : SceneBehaviour
{
    public Barrier barrier;
    public override void OnSceneInit()
    {
        SavedGame.Load((SavedGameState s) => {
            // openBarriers is read as a bit mask; a zero result means this barrier's bit is clear.
            if((s.openBarriers & barrier) == 0) {
                animation.Play("DoorPreClosed");
                // Jumping to normalizedTime 1 shows the final closed pose at once instead of
                // playing the clip through.
                animation["DoorPreClosed"].normalizedTime = 1;
            }
        });
    }
}
