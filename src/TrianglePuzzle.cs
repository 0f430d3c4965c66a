/*
 * Picks one of three triangle-similarity puzzles at start (SSS, SAS or ASA) and configures three
 * sliders as sides or angles. Each slider move recomputes the side points used. If the total is
 * within maxSideBudget, it then checks whether the values describe a triangle similar to the
 * 9-12-15 reference with angles 37, 53 and 90. Once a match is found, isSolved latches and later
 * slider moves are ignored.
 */
using UnityEngine;

public class TrianglePuzzle : MonoBehaviour
{
    public enum PuzzleType { SSS = 0, SAS = 1, ASA = 2 }

    [Header("Current Puzzle State")]
    public PuzzleType currentPuzzle;
    public bool isSolved = false;
    
    [Header("3D Sliders")]
    public PhysicalSlider3D slider1;
    public PhysicalSlider3D slider2;
    public PhysicalSlider3D slider3;

    [Header("Budget Settings")]
    public int maxSideBudget = 24; 

    [Header("Reference Triangle (The big one)")]
    public float refSide1 = 9f;
    public float refSide2 = 12f;
    public float refSide3 = 15f;
    public int refAngle1 = 37;
    public int refAngle2 = 53;
    public int refAngle3 = 90;

    private int currentPointsSpent = 0;

    void Start()
    {
        // Random.Range with int bounds excludes the maximum, so this yields 0, 1 or 2, one for
        // each enum value.
        currentPuzzle = (PuzzleType)Random.Range(0, 3);
        
        Debug.Log($"--- NEW PUZZLE GENERATED: {currentPuzzle} ---");

        SetupSliders();
    }

    void SetupSliders()
    {
        if (currentPuzzle == PuzzleType.SSS)
        {
            SetSliderRange(slider1, 1, maxSideBudget, "Side 1");
            SetSliderRange(slider2, 1, maxSideBudget, "Side 2");
            SetSliderRange(slider3, 1, maxSideBudget, "Side 3");
        }
        else if (currentPuzzle == PuzzleType.SAS)
        {
            SetSliderRange(slider1, 1, maxSideBudget, "Side 1");
            // Angles range from 1 to 179 degrees, and sides from 1 to maxSideBudget.
            SetSliderRange(slider2, 1, 179, "Angle (Between)");
            SetSliderRange(slider3, 1, maxSideBudget, "Side 2");
        }
        else if (currentPuzzle == PuzzleType.ASA)
        {
            SetSliderRange(slider1, 1, 179, "Angle 1");
            SetSliderRange(slider2, 1, maxSideBudget, "Side (Between)");
            SetSliderRange(slider3, 1, 179, "Angle 2");
        }
    }


    void SetSliderRange(PhysicalSlider3D s, int min, int max, string label)
    {
        s.minValue = min;
        s.maxValue = max;
    }

    public void OnAnySliderMoved()
    {
        if (isSolved) return;

        CalculateBudget();
        CheckWinCondition();
    }

    void CalculateBudget()
    {
        int usage = 0;

        // Only side sliders count against the budget and angles are free, so ASA spends points
        // only on its middle slider.
        if (currentPuzzle == PuzzleType.SSS)
        {
            usage = slider1.currentValue + slider2.currentValue + slider3.currentValue;
        }
        else if (currentPuzzle == PuzzleType.SAS)
        {
            usage = slider1.currentValue + slider3.currentValue;
        }
        else if (currentPuzzle == PuzzleType.ASA)
        {
            usage = slider2.currentValue;
        }

        currentPointsSpent = usage;

        if (currentPointsSpent > maxSideBudget)
        {
            Debug.LogWarning($"OVER BUDGET! You used {currentPointsSpent} / {maxSideBudget} points.");
        }
        else
        {
            Debug.Log($"Budget OK: {currentPointsSpent} / {maxSideBudget}");
        }
    }

    void CheckWinCondition()
    {
        if (currentPointsSpent > maxSideBudget) return;

        bool isMatch = false;

        if (currentPuzzle == PuzzleType.SSS)
        {
            // The reference sides are floats, so each quotient keeps its fraction. Sides 6, 8 and
            // 10 give 0.667 each and match, using 24 points, exactly the default budget.
            float r1 = slider1.currentValue / refSide1;
            float r2 = slider2.currentValue / refSide2;
            float r3 = slider3.currentValue / refSide3;

            if (Mathf.Abs(r1 - r2) < 0.05f && Mathf.Abs(r2 - r3) < 0.05f) isMatch = true;
        }
        else if (currentPuzzle == PuzzleType.SAS)
        {
            // The two sides are compared with the legs 9 and 12, and the angle with refAngle3, the
            // 90° angle between those legs. For example, 6, 90 and 8 match.
            float r1 = slider1.currentValue / refSide1; 
            float r2 = slider3.currentValue / refSide2; 
            
            int angle = slider2.currentValue;

            if (Mathf.Abs(r1 - r2) < 0.05f && Mathf.Abs(angle - refAngle3) <= 1) isMatch = true;
        }
        else if (currentPuzzle == PuzzleType.ASA)
        {
            int a1 = slider1.currentValue;
            int a2 = slider3.currentValue;

            // The middle side does not affect similarity here. Only the two angles must be within
            // 1° of 37 and 53.
            if (Mathf.Abs(a1 - refAngle1) <= 1 && Mathf.Abs(a2 - refAngle2) <= 1) isMatch = true;
        }

        if (isMatch)
        {
            isSolved = true;
            Debug.Log("PUZZLE SOLVED! Triangles are similar!");
        }
    }
}
