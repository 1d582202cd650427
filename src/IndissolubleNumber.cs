using UnityEngine;

/// <summary>
/// A number shown counting towards its target, up or down: each Update moves it by a step that grows
/// every time, and it lands on the target exactly.
/// </summary>
public class IndissolubleNumber
{
    private float step;
    private readonly float stepGrowth;
    private float value;
    private int target;

    public IndissolubleNumber(float startStep, int startValue, float stepGrowth)
    {
        this.step = startStep;
        this.value = startValue;
        this.target = startValue;
        this.stepGrowth = stepGrowth;
    }

    public void SetTargetValue(int target)
    {
        this.target = target;
    }

    public void Update()
    {
        if (value < target)
        {
            value = Mathf.Min(value + step, target);
        }
        else if (value > target)
        {
            value = Mathf.Max(value - step, target);
        }
        step += stepGrowth;
    }

    public int IntValue
    {
        get { return (int)value; }
    }

    public int IntTargetValue
    {
        get { return target; }
    }
}
