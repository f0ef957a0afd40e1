/*
 * Plays a star animation on Show. Once the Unlock state has run past its end outside a transition,
 * it calls OnDone a single time and disables itself.
 */
using UnityEngine;

public class StarAnimationController : MonoBehaviour {

    [SerializeField]
    GameObject particles;
    [SerializeField]
    public Animator animator;

    public delegate void StarAnimationEvent();
    public StarAnimationEvent OnDone;

	void Update () 
    {
        if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1f && !animator.IsInTransition(0)) {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Unlock"))
            {
                if (OnDone != null) {
                    OnDone();
                }
                enabled = false;
            }
        }
    }

    public void Show(bool showParticles)
    {
        animator.SetTrigger("Start");
        // Particles are only ever switched on here, never off.
        if (showParticles) {
            particles.SetActive(true);
        }
    }
}
