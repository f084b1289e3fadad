/*
 * Builds a branching lightning bolt out of prefab pieces on a random timer and removes it shortly
 * after. Start launches LightningTimer unless startOn is off or isConnectedToOtherSystem is set.
 * LightningTimer waits a random whole number of seconds and starts LightningFire. LightningFire
 * builds the bolt through FireLightning, waits 0.4 seconds, destroys the pieces and restarts the
 * timer, so the cycle repeats. MakeNewBranch lays pieces end to end and recursively grows two arms
 * at each fork. Every piece is parented under the first piece and recorded in activeLightning so
 * DestroyAllLightning can remove it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class LightningManager : MonoBehaviour {

    /// <summary>
    /// When true, this object never schedules itself. Start skips the timer and LightningFire does
    /// not restart it, so each bolt needs an outside call.
    /// </summary>
    public bool isConnectedToOtherSystem;
    public Lightning[] regularLightning;
    public Lightning[] forkedLightning;
    /// <summary>
    /// Cap on the piece counter of a branch. MakeNewBranch keeps adding pieces until its counter
    /// reaches this value.
    /// </summary>
    public int maxNumberOfBlocks = 15;
    /// <summary>
    /// Number of the 36 possible rolls that produce a fork. With 5, a roll of 31 to 35 forks. Each
    /// fork lowers the value for the arms grown from it.
    /// </summary>
    public int forkFrequency = 5;
    private int currentNumberOfBlocks;
    public bool startOn = true;
    public bool playSound = true;

    /// <summary>
    /// Both bounds are truncated to whole seconds in LightningTimer.
    /// </summary>
    public float minTimeBetweenLightning = 2;
    public float maxTimeBetweenLightning = 8;

    /// <summary>
    /// Root of the current bolt. Every later piece is parented to it.
    /// </summary>
    private Lightning firstLightning;
    private System.Random rand;
    /// <summary>
    /// Every piece spawned since the last DestroyAllLightning.
    /// </summary>
    private List<Lightning> activeLightning = new List<Lightning>();

    public void Start () {
        rand = new System.Random();
        if ( startOn && !isConnectedToOtherSystem ) StartCoroutine(LightningTimer());
    }

    public IEnumerator LightningTimer() {
        // With min 2 and max 8, Next(2, 9) yields 2 to 8 seconds. If the truncated minimum exceeds
        // the truncated maximum plus one, Next throws.
        int waitFor = rand.Next((int)minTimeBetweenLightning, (int)(maxTimeBetweenLightning + 1)); //add 1 because upper bound is exclusive, elsewise the timer could return the same value duration it was set as maxTimeBeetweenLighting
        yield return new WaitForSeconds(waitFor);
        StartCoroutine(LightningFire());
    }

    public IEnumerator LightningFire() {
        FireLightning();
        yield return new WaitForSeconds(0.4f);
        DestroyAllLightning();
        // Restarts the cycle unless another system drives this one.
        if ( !isConnectedToOtherSystem ) StartCoroutine("LightningTimer");
    }

    public void Update () {

    }

    public void FireLightning()
    {
        // The legacy audio shortcut is null without an AudioSource, so sound plays only when one
        // is attached.
        if ( playSound && audio ) audio.Play();
        // Root call: the counter starts at zero at this object's position, with full fork
        // frequency and no previous block. With no previous block, the first piece is always
        // regular.
        MakeNewBranch(0, transform.position, false, true, forkFrequency, transform.position, 0, null, true, true);
    }

    /// <summary>
    /// Adds pieces to one branch until numberOfBlocks reaches maxNumberOfBlocks. An arm started
    /// with count 12 and a max of 15 gets at most 3 pieces. startPos, previousPiecePoint and
    /// previousRandAngle carry each piece's end point and angle into the next.
    /// </summary>
    public void MakeNewBranch(int numberOfBlocks, Vector3 startPos, bool lastWasFork, bool leftArm, int startingForkFrequency, Vector3 previousPiecePoint, float previousRandAngle, Lightning previousBlock, bool isOriginalBranch, bool canFork)
    {

        while ( numberOfBlocks < maxNumberOfBlocks )
        {
            numberOfBlocks++;

            int randNum = rand.Next(0, 36);
            int choosenType;
            Lightning newBit;
            float randAngle;
            float winkel;
            Vector3 pieceTopPoint;
            Vector3 pieceBottom2Point;

            int forkCheck;

            // A piece is regular unless the 0 to 35 roll lands in the top startingForkFrequency
            // values. A regular piece is also forced right after a fork, when this arm may not
            // fork, and when there is no previous block.
            if ( randNum < 36 - startingForkFrequency || lastWasFork || !canFork || !previousBlock )
            {
                choosenType = rand.Next(0, regularLightning.Length);
                newBit = Instantiate(regularLightning[choosenType], startPos, regularLightning[choosenType].transform.rotation) as Lightning;

                if ( previousBlock )
                {
                    newBit.transform.rotation = previousBlock.transform.rotation;
                }

                // Smoothed angle: two thirds of the previous angle plus one third of a random
                // value within 30 degrees of the piece's z rotation. Example: previous 0 and a
                // draw of 15 give 5.
                randAngle = ( 2 * previousRandAngle + rand.Next((int)(newBit.transform.eulerAngles.z - 30), (int)(newBit.transform.eulerAngles.z + 30) )) / 3;
                while ( !(randAngle <= 90) && randAngle < 270) if ( !(randAngle >= 180) ) randAngle -= 10; else randAngle += 10; // ej över 90 ELLER 270

                // The first piece after a fork turns about its own pivot, +225 degrees for the
                // left arm and -225 for the right. Other pieces swing about the previous piece's
                // end point.
                if ( lastWasFork ) if ( leftArm ) newBit.transform.Rotate(new Vector3(0, 0, 225)); else newBit.transform.Rotate(new Vector3(0, 0, -225));
                else newBit.transform.RotateAround(previousPiecePoint, Vector3.forward, randAngle);

                winkel = newBit.transform.eulerAngles.z;

                // If the result still points between 90 and 270 degrees, it is swung back by 1.5
                // times the angle.
                if ( !(winkel <= 90) && !(winkel >= 270) )
                    newBit.transform.RotateAround(previousPiecePoint, Vector3.forward, -randAngle * 1.5f);

                previousRandAngle = randAngle;

                startPos = SelectNextSpawnPos(newBit.transform.position, newBit.startPointMiddle.position);
                previousPiecePoint = newBit.startPointMiddle.position;
                previousBlock = newBit;

                lastWasFork = false;
                if ( !firstLightning ) firstLightning = newBit;
                newBit.transform.parent = firstLightning.transform;
            }

            else
            {
                // Each fork makes later forks on this path rarer. At zero or below, the roll is
                // always under 36, so no more forks occur.
                startingForkFrequency--;
                choosenType = rand.Next(0, forkedLightning.Length);
                // previousBlock is non-null here because a missing block forces the regular case
                // above.
                newBit = Instantiate(forkedLightning[choosenType], startPos, previousBlock.transform.rotation * forkedLightning[choosenType].transform.rotation) as Lightning; // quaternion * quaternion rotates properly.
                // Smoothing weighted three quarters to the previous angle, with a random value
                // from -90 to 90.
                randAngle = ( 3 * previousRandAngle + rand.Next(-90, 91)) / 4;
                newBit.transform.RotateAround(previousPiecePoint, Vector3.forward, randAngle);
                previousRandAngle = randAngle;

                // startPointMiddle is turned +45 then -90 around the piece to sample both arm
                // starts. It is left turned -45 from its prefab position.
                newBit.startPointMiddle.RotateAround(newBit.transform.position, Vector3.forward, 45);
                pieceTopPoint = newBit.startPointMiddle.position;
                newBit.startPointMiddle.RotateAround(newBit.transform.position, Vector3.forward, -90);
                pieceBottom2Point = newBit.startPointMiddle.position;

                if ( !firstLightning ) firstLightning = newBit;
                newBit.transform.parent = firstLightning.transform;
                // A coin flip decides which arm is short. The short arm starts its count at 1 to 3
                // and cannot fork. The other arm keeps the current count and may fork again.
                forkCheck = rand.Next(2);
                if ( forkCheck == 0 )
                {
                    MakeNewBranch(rand.Next(1,4), SelectNextSpawnPos(newBit.transform.position, pieceTopPoint), true, true, startingForkFrequency, pieceTopPoint, previousRandAngle, newBit, false, false);
                    MakeNewBranch(numberOfBlocks, SelectNextSpawnPos(newBit.transform.position, pieceBottom2Point), true, false, startingForkFrequency, pieceBottom2Point, previousRandAngle, newBit, false, true);
                }

                else if ( forkCheck == 1 )
                {
                    MakeNewBranch(numberOfBlocks, SelectNextSpawnPos(newBit.transform.position, pieceTopPoint), true, true, startingForkFrequency, pieceTopPoint, previousRandAngle, newBit, false, true);
                    MakeNewBranch(rand.Next(1,4), SelectNextSpawnPos(newBit.transform.position, pieceBottom2Point), true, false, startingForkFrequency, pieceBottom2Point, previousRandAngle, newBit, false, false);
                }

                // Ends this loop, so growth continues only in the two arms.
                numberOfBlocks = maxNumberOfBlocks;
            }

            activeLightning.Add(newBit);
        }
    }

    /// <summary>
    /// Mirrors prevPos through the start point. Example: prevPos (0,0,0) and point (1,2,0) give
    /// (2,4,0).
    /// </summary>
    public Vector3 SelectNextSpawnPos(Vector3 prevPos, Vector3 startPointFromBlock) {
        return startPointFromBlock + (startPointFromBlock - prevPos);
    }

    public void DestroyAllLightning()
    {
        activeLightning.Remove(null);

        foreach ( Lightning b in activeLightning )
        {
            Destroy(b.gameObject);
        }
        // Empties the list so the next bolt starts fresh.
        activeLightning.Clear();
    }

    //region Context Menu Methods
    public void TurnOnTheLightning()
    {
        // If isConnectedToOtherSystem is set, this yields exactly one bolt, because LightningFire
        // does not reschedule.
        StartCoroutine(LightningTimer());
    }
    //endregion
}
