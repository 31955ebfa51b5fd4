/*
 * Serializable snapshot of an enemy's transform, animator state and two CharacterModelSwapper
 * settings, filled from live components by the second constructor.
 */
using UnityEngine;

[System.Serializable]
public class EnemySaverSaveData
{
    public Float3 m_transformPosition;
    public Float4 m_transformRotation;
    public Float3 m_transformUp;
    public AnimatorData m_animatorData;
    public int m_CMSforceCharacterNumber;
    public int m_CMSwhichCharacterToUse;

    /// <summary>
    /// Parameterless constructor leaves every field at its default, for use when deserializing.
    /// </summary>
    public EnemySaverSaveData()
    {
    }

    public EnemySaverSaveData(Transform enemyTransform, Animator enemyAnimator, int CMSforceCharacterNumber, int CMSwhichCharacterToUse)
    {
        m_transformPosition = new Float3(enemyTransform.position);
        m_transformRotation = new Float4(enemyTransform.rotation);
        m_transformUp = new Float3(enemyTransform.up);

        m_animatorData = new AnimatorData(enemyAnimator);
        m_CMSforceCharacterNumber = CMSforceCharacterNumber;
        m_CMSwhichCharacterToUse = CMSwhichCharacterToUse;

    }
}
