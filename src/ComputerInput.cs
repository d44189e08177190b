/*
 * Pairs a float deviation with a key character, both given to the constructor.
 */
using UnityEngine;

public class ComputerInput
{
    public float targetDeviation;
    public char targetKey;

    public ComputerInput(float deviation, char key)
    {
        targetDeviation = deviation;
        targetKey = key;
    }
}
