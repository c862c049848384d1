/*
 * Temporarily raises the speed and acceleration of the sibling Movement component. It does this
 * either for a fixed time through a coroutine or frame by frame from a draining meter. Every path
 * ends in NormalizeSpeeds, which restores the normal values and sets Movement's state to still.
 * Movement's state field therefore also serves as the boosting flag.
 */
using UnityEngine;
using System.Collections;

public class Boost : MonoBehaviour
{
    private Movement m_movement;

    public float fltBoostAmt;
    public float fltAccelAmt;
    public float fltCurBoostAvail;
    public float fltMaxBoost;
    public float fltBoostDpltRate;
         
    public float fltBoostDuration = 0;

    public enum BoostState
    {
        Boosting,
        notBoosting,
    }

    public BoostState currentBoostState = BoostState.notBoosting;


	void Start () 
    {
        // Movement must be on the same GameObject, because every other method uses m_movement
        // without a null check.
        m_movement = GetComponent<Movement>();
	}

    public void StartBoost()
    {

        // The state check keeps a second coroutine from starting while one is running; with
        // fltMaxSpeedNorm 10 and fltBoostAmt 5, the speed stays 15 for two seconds and then
        // returns to 10.
        if (m_movement.enumCurrentState != Movement.enumPlayerStates.boosting)
            StartCoroutine(GroundBoostDuration(2.0f));

    }
    public IEnumerator GroundBoostDuration(float boostDuration)
    {
        m_movement.enumCurrentState = Movement.enumPlayerStates.boosting;
        // Speeds are set from the normal values rather than added to the current ones, so repeated
        // boosts never stack.
        m_movement.fltMovementSpeed = m_movement.fltMaxSpeedNorm + fltBoostAmt;
        m_movement.fltAcceleration = m_movement.fltAccelerationNorm + fltAccelAmt;
        Debug.Log("Before: " + m_movement.fltMovementSpeed + " || " + m_movement.fltAcceleration);
        yield return new WaitForSeconds(boostDuration);
        NormalizeSpeeds();
        Debug.Log("After: " + m_movement.fltMovementSpeed + " || " + m_movement.fltAcceleration); 
    }
    IEnumerator AirBoostDuration(float boostDuration)
    {
        Debug.Log("BOOSTING!!!");
        m_movement.enumCurrentState = Movement.enumPlayerStates.boosting;
        m_movement.fltMovementSpeed = m_movement.fltMaxSpeedNorm + fltBoostAmt;
        m_movement.fltAcceleration = m_movement.fltAccelerationNorm + fltAccelAmt;
        yield return new WaitForSeconds(boostDuration);
        NormalizeSpeeds();
    }
    void GroundBoost()
    {
        if (fltCurBoostAvail > 0)
        {
                m_movement.enumCurrentState = Movement.enumPlayerStates.boosting;
                m_movement.fltMovementSpeed = m_movement.fltMaxSpeedNorm + fltBoostAmt;
                m_movement.fltAcceleration = m_movement.fltAccelerationNorm + fltAccelAmt;
        }

        else if (fltCurBoostAvail <= 0)
        {
            fltCurBoostAvail = 0;
            NormalizeSpeeds();
        }
        // Called once per frame, a meter of 3 with fltBoostDpltRate 1.5 lasts about two seconds.
        // The depletion also runs after the clamp, so the meter ends slightly below zero and later
        // calls keep taking the reset branch.
        fltCurBoostAvail -= (fltBoostDpltRate * Time.deltaTime);

    }
    void AirBoost()
    {
        if (fltCurBoostAvail > 0)
        {
                m_movement.enumCurrentState = Movement.enumPlayerStates.boosting;
                m_movement.fltMovementSpeed = m_movement.fltMaxSpeedNorm + fltBoostAmt;
                m_movement.fltAcceleration = m_movement.fltAccelerationNorm + fltAccelAmt;
        }

        else if (fltCurBoostAvail <= 0)
        {
            fltCurBoostAvail = 0;
            NormalizeSpeeds();
        }
        fltCurBoostAvail -= (fltBoostDpltRate * Time.deltaTime);

    }

    void NormalizeSpeeds()
    {
        m_movement.enumCurrentState = Movement.enumPlayerStates.still;
        m_movement.fltMovementSpeed = m_movement.fltMaxSpeedNorm;
        m_movement.fltAcceleration = m_movement.fltAccelerationNorm;
    }
}
