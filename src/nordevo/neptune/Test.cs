/*
 * Component that clears its isDown flag on Start and otherwise leaves its Update and dfControl
 * OnClick handlers empty.
 */
using UnityEngine;


namespace nordevo.neptune
{
    public class Test : MonoBehaviour
    {
        private Vector2 StartPosition;
        private Vector2 CurrentPosition;
        private bool isDown;

        void Start()
        {
            isDown = false;
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
        {
        }
    }

}
