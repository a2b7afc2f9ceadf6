using UnityEngine;


    public class HideUI : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void ButtonClic()
        {
        // The first two children are never toggled. Each of the others flips its own active state.
        for (int i = 2; i < transform.childCount; i++)
            transform.GetChild(i).gameObject.SetActive(!transform.GetChild(i).gameObject.activeSelf);
        }
    }
