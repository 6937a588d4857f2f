/*
 * An attack flag that StartTongueAttack raises and that Invoke clears attackDuration seconds
 * later, finding EndTongueAttack by its method name.
 */
using UnityEngine;

public class Tongue : MonoBehaviour
{
    public float attackDuration = 0.5f;

    public bool IsAttacking { get; private set; }

    public void StartTongueAttack()
    {
        IsAttacking = true;
        Invoke("EndTongueAttack", attackDuration);
    }

    private void EndTongueAttack()
    {
        IsAttacking = false;
    }
}
