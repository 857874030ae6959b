/*
 * Lights the first level entries of overflyBallList and hides the rest, capped at the number of
 * balls.
 */
using System;
using UnityEngine;

public class CardOverflyInfoUIController : UIControllerBase
{
    //-----------------------------------attr---------------------------------

    public GameObject[] overflyBallList;

    //------------------------------------method--------------------------------
    private void Awake()
    {
    }

    public void SetOverflyLevel(int level)
    {
        // Example: level 7 with 5 balls lights all 5; level 0 or below lights none.
        int num = System.Math.Min(level, this.overflyBallList.Length);
        for (int i = 0; i < this.overflyBallList.Length; i++)
        {
            if (i < num)
            {
                this.overflyBallList[i].SetActive(true);
            }
            else
            {
                this.overflyBallList[i].SetActive(false);
            }
        }
    }
}
