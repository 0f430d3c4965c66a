/*
 * Holds a printed cube's area in cm², set at printing and checked on insertion.
 */
using UnityEngine;

public class PrintedCube : MonoBehaviour
{
    public float areaCm2;
}
