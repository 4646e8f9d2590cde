/*
 * A cooldown whose start time is kept in local storage under its name and measured in
 * Timestamp.Second units.
 */
using UnityEngine;

public class LSTimer
{
    public string name;
    public int coolDown;    
    private ILocalStorage<int> timer;    

    public LSTimer(ILocalStorageDict<int> timerDict, string name,int coolDown )
    {
        this.name = name;
        this.coolDown = coolDown;        
        timer = timerDict.GetILocalStorage(name);
    }

    public void Set()
    {
        timer.Value = Timestamp.Second;
    }

    public bool isValid
    {
        // isValid and hasPass both hold when passTime equals coolDown exactly.
        get { return coolDown >= passTime; }
    }  
    public bool hasPass
    {
        get { return passTime >= coolDown; }
    }  

    public int remaindTime
    {
        get { return coolDown - passTime; }
    }
    public int passTime
    {
        get { return Timestamp.Second- timer.Value; }       
    }

    public float progress
    {
        // Example: coolDown 60 with 15 passed gives 45 remaining and progress 0.75; progress goes
        // negative past the cooldown.
        get { return (float)remaindTime / (float)coolDown; }       
    }
}
