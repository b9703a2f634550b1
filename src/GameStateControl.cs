/*
 * Does nothing at runtime, because both of its Unity lifecycle hooks, Start and Update, are empty.
 */
using UnityEngine;

public class GameStateControl : MonoBehaviour
{
    void Start()
    {
        
    }
    
    void Update()
    {
        
    }
}
