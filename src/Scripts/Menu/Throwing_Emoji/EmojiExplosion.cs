/*
 * Holds an ExplosionType set on the component. Awake branches on each ExplosionType value, but no
 * branch takes any action, so the component only stores the value.
 */
using UnityEngine;

public class EmojiExplosion : MonoBehaviour
{
    public ExplosionType Type;

    private void Awake()
    {
        switch (Type)
        {
            case ExplosionType.Bomb:
               
                break;
            case ExplosionType.Tomato:
               
                break;
            case ExplosionType.Knife:
                
                break;
            case ExplosionType.Gun:
              
                break;
            case ExplosionType.None:
                break;
        }
    }
    // Use this for initialization
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
    }
}
