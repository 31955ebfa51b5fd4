/*
 * Static helpers that route damage, knockout, death checks and aim points to the right component,
 * chosen by the target object's tag. Tags other than the ones each method tests are ignored.
 */
using UnityEngine;

public class Global {

    /// <summary>
    /// Only "Player", "Enemy" and "Animal" tags are handled; any other tag takes no damage. Animals
    /// get no hit position, and enemies always get true for the final argument.
    /// </summary>
    static public void TakeDamage(GameObject gameObjectToDamage, float damage, bool byPlayer, Vector3 hitPosition)
    {
        if (gameObjectToDamage.tag == "Player")
        {
            PlayerHealth playerHealth = gameObjectToDamage.GetComponent<PlayerHealth>();
            playerHealth.TakeDamage(damage, byPlayer, hitPosition);
        } 
        else if (gameObjectToDamage.tag == "Enemy")
        {
            BTEnemyCore enemyCore = gameObjectToDamage.GetComponent<BTEnemyCore>();
            enemyCore.TakeDamage(damage, byPlayer, hitPosition, true);
        }
        else if (gameObjectToDamage.tag == "Animal")
        {
            Animal animal = gameObjectToDamage.GetComponent<Animal>();
            animal.TakeDamage(damage, byPlayer);
        }
    }

    /// <summary>
    /// Only "Enemy"-tagged objects can be knocked out, always with the ranged subdue type; byPlayer
    /// is not passed on.
    /// </summary>
    static public void Knockout(GameObject gameObjectToKnockout, float subdueDurationMultiplier, bool byPlayer)
    {
        if (gameObjectToKnockout.tag == "Enemy")
        {
            BTEnemyCore enemyCore = gameObjectToKnockout.GetComponent<BTEnemyCore>();
            enemyCore.Subdue(ESubdueType.Ranged, subdueDurationMultiplier);
        }
    }

    /// <summary>
    /// Only the "Player" and "Enemy" tags are checked; every other object, animals included,
    /// reports not dead.
    /// </summary>
    static public bool IsDead(GameObject gameObjectToCheck)
    {
        bool isDead = false;
        if (gameObjectToCheck.tag == "Player")
        {
            PlayerHealth playerHealth = gameObjectToCheck.GetComponent<PlayerHealth>();
            if (playerHealth.IsPlayerDead())
                isDead = true;
        }
        else if (gameObjectToCheck.tag == "Enemy")
        {
            BTEnemyCore enemyCore = gameObjectToCheck.GetComponent<BTEnemyCore>();
            if (enemyCore.IsDead())
                isDead = true;
        }

        return isDead;
    }

    static public Vector3 GetPositionToShootAt(GameObject gameObjectToDamage)
    {
        Vector3 shootTargetPosition;

        if (gameObjectToDamage.tag == "Player")
        {
            PlayerHealth playerHealth = gameObjectToDamage.GetComponent<PlayerHealth>();
            shootTargetPosition = playerHealth.GetPlayerShootAtPosition();
        }
        else
        {
            // Objects other than the player are aimed at a point 1.25 units along their own up
            // axis. For example, an upright object at (0,0,0) gives (0,1.25,0).
            shootTargetPosition = gameObjectToDamage.transform.position + gameObjectToDamage.transform.up * 1.25f;
        }

        return shootTargetPosition;
    }
}
