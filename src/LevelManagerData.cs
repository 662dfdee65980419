/*
 * XML-serializable container for a level's worlds.
 */
using System;
using FMSMachine.Core;

[Serializable]
public class LevelManagerData<T> where T : BaseLevelScoreData
{
    public BaseWorld<T>[] worlds;


    public BaseWorld<T> CreateWorld()
    {
        return new BaseWorld<T>();
    }

    public BaseWorld<T>[] CreateWorlds(int amount)
    {
        // The returned array holds amount null slots, to be filled with CreateWorld.
        return new BaseWorld<T>[amount];
    }
}
