using UnityEngine;
using UnityEngine.Events;

public class Timer : ITickable
{
    //goal_ticks = the ticks count we want to print something in
    protected int goal_ticks;
    protected int curr_ticks;
    protected UnityEvent onGoalReached = new UnityEvent();

    public Timer(int _goal_ticks, UnityAction fun) {
        this.goal_ticks = _goal_ticks;
        this.onGoalReached.AddListener(fun);
    }

    public void Tick() {
        //increase our ticks
        this.curr_ticks += 1;

        //our goal has not been reached
        if (this.curr_ticks < goal_ticks)
            return;

        //our goal was already reached
        if (this.curr_ticks > goal_ticks)
            return;

        this.onGoalReached.Invoke();
    }

    public void OnGoalReached(UnityAction fun) {
        this.onGoalReached.AddListener(fun);
    }

    public void Stop()
    {

    }

    public bool HasEnded() { 
        if(this.curr_ticks <= this.goal_ticks)
            return false;
        return true;
    }
}
