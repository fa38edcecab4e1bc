using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AllayManager : MonoBehaviour
{
    GameObject[] allys;
    public Transform StartPos;
    public GameObject hChild;
    

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void Init()
    {
        allys = GameObject.FindGameObjectsWithTag("ally");
    }

    /// <summary>
    /// After 1.3 seconds every object in allys is moved back to StartPos.
    /// </summary>
    IEnumerator death()
    {
        yield return new WaitForSeconds(1.3f);
        foreach(GameObject gm in allys)
        {
            gm.transform.position = StartPos.position;
        }
    }
}
