/*
 * Wraps a list of per-shape delays and returns a default for missing or undefined entries.
 */
using System.Collections.Generic;

public class ShapeDelays
{
    public static readonly int Undefined = 0;

    private List<int> shapeDelaysList;
    private int defaultDelay;

    public ShapeDelays(List<int> data, int defaultDelay)
    {
        this.shapeDelaysList = data;
        this.defaultDelay = defaultDelay;
    }

    public int this[int index]
    {
        get
        {
            // Example: list [0, 5] with default 3 gives 3 for index 0, 5 for index 1, and 3 for
            // index 2 or -1.
            if (index < 0 || index >= this.shapeDelaysList.Count || this.shapeDelaysList[index] == Undefined)
            {
                return this.defaultDelay;
            }

            return this.shapeDelaysList[index];
        }
    }
}
