/*
 * Flag showing whether a guard currently holds this post.
 */
using UnityEngine;

public class Posicionamento : MonoBehaviour
{
    public bool ocupado; 
}
