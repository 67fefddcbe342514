using UnityEngine;


public class Levels 
{
    public bool level1 = true;
    public bool level2 = false;
    public bool level3 = false;
    public bool level4 = false;
    public bool level5 = false;

    public bool level6 = false;
    public bool level7 = false;
    public bool level8 = false;
    public bool level9 = false;
    public bool level10 = false;

    /// <summary>
    /// Arrays are indexed by level number minus one, so index 0 is level 1, which costs 0 and
    /// starts unlocked.
    /// </summary>
    public int[] levelUnlockCash = {0,5000,10000,15000,20000,30000,40000,50000,60000,70000};
    public int[] levelGold = {10000,20000,30000,40000, 50000, 60000, 70000, 80000, 90000, 100000}; // How much gold is at a particular level by default 
    /// <summary>
    /// At 0.002 per second, level 1 drops by 20 gold each second.
    /// </summary>
    public float[] levelGoldReduce = { 0.002f, 0.002f, 0.002f, 0.002f, 0.002f, 0.002f, 0.002f, 0.002f, 0.002f, 0.002f}; // Gold decreases every second on every level
    public int[] levelCollectedGold = new int[10]; // This amount of gold is collected by us when we complete a level 
}
