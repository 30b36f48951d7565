/*
 * Each frame moves this object to the mean position of the follow entries that still exist,
 * skipping empty or destroyed slots. Objects at x 0 and x 4 put it at x 2, and with none left it
 * stays where it is.
 */
using UnityEngine;

public class GroupFollower : MonoBehaviour 
{
    public GameObject[] follow;

	void Update () 
	{
        Vector3 avg=new Vector3(0,0,0);
        float count=0f;
        for (int i = 0; i < follow.Length; i++)
        {
            if (follow[i])
            {
                count++;
                avg += follow[i].transform.position;
            }
        }
        if (count > 0)
        {
            avg /= count;
            transform.position = avg;
        }
	}
}
