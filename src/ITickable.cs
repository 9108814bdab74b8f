using UnityEngine;

public interface ITickable { 
    //what to do at tick
    public void Tick();

    //destory itself
    public void Stop();

    public bool HasEnded();
}
