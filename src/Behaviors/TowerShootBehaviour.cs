using UnityEngine;

namespace LORRETEC.Behaviors
{
    /// <summary>
    /// On a tower weapon's shoot state: each time the state is entered it writes the value given
    /// to SetData into the animator's float parameter, so the tower's fire rate sets the shot
    /// animation's speed.
    /// </summary>
    public class TowerShootBehaviour : StateMachineBehaviour
    {
        private string parameter;
        private float value;

        public void SetData(string parameter, float value)
        {
            this.parameter = parameter;
            this.value = value;
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (!string.IsNullOrEmpty(parameter))
            {
                animator.SetFloat(parameter, value);
            }
        }
    }
}
