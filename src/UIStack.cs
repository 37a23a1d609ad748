/*
 * Keeps a stack of UI panels that slide as a group. Pushing moves every stacked panel by
 * offsetOfPush, bringing the new one in from the opposite side, and popping moves them all by
 * offsetOfPop before the top is removed. The single scene instance is reached through Instance,
 * which finds it on first use and runs its Awake early. Listeners on countEventHandler get the new
 * count after each push or pop.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("Module/UI/Stack")]
public class UIStack : MonoBehaviour
{
    public delegate void CountDelegate(int count, State state);
    
    public enum State
    {
        Push,
        Pop
    }
  

    public static UIStack Instance
    {
        get
        {
            if (s_instance == null)
            {
                UIStack instance = FindObjectOfType(typeof(UIStack)) as UIStack;
                if (instance != null)
                {
                    // Awake is guarded by the awaked flag, so Unity's later call to it returns at
                    // once and does not log a duplicate error.
                    instance.Awake();
                }
                s_instance = instance;
                if (s_instance == null && Application.isEditor)
                {
                    Debug.LogError("Could not locate a UIStack object. You have to have exactly one UIStack in the scene.");
                }
            }
            return s_instance;
        }
    }

    public event CountDelegate countEventHandler;
    
    private bool awaked;
	private bool started;
	private static UIStack s_instance = null;
    
    private Stack<GameObject> stacks = new Stack<GameObject>();
 
    public bool IgnoreZ = true;
    public Vector3 offsetOfPush = new Vector3(0, 1200, 0);
    public Vector3 offsetOfPop = new Vector3(0, -1200, 0);

    public int Count
    {
        get
        {
            return stacks.Count;
        }
    }
    
    public GameObject Top()
    {
        // Stack.Peek throws InvalidOperationException when the stack is empty.
        return stacks.Peek();
    }
   
    public void Push(GameObject obj)
    {
        Push(obj, true);
    }
    
    public void Push(GameObject obj, bool isMove)
    {
        stacks.Push(obj);
        
        if(isMove)
        {
            UIMover mover = obj.GetComponent<UIMover>();
            if(mover != null)
            {
                if(IgnoreZ)
                {
                    Vector3 pos = obj.transform.position;
                    // The new panel starts at minus the offset, so the shared move targets x and y
                    // zero for it. With offset (0,1200,0) it goes from y -1200 to 0 while the
                    // previous top goes from 0 to 1200. When IgnoreZ is set, only x and y are
                    // changed.
                    pos.x = -offsetOfPush.x;
                    pos.y = -offsetOfPush.y;
                    obj.transform.position = pos;
                }
                else
                {
                    obj.transform.position = -offsetOfPush;
                }
            }
            MoveTo(offsetOfPush);
        }
        
        if(countEventHandler != null)
        {
            countEventHandler(stacks.Count, State.Push);
        }
    }
   
    public void Pop()
    {
        // The top is still on the stack here, so it moves with the rest, by default from y 0 to
        // -1200, before it is removed; popping an empty stack throws.
        MoveTo(offsetOfPop);
        stacks.Pop();
        
        if(countEventHandler != null)
        {
            countEventHandler(stacks.Count, State.Pop);
        }
    }
 
    private void MoveTo(Vector3 offset)
    {
        Vector3 pos = Vector3.zero;
        
        foreach(GameObject obj in stacks)
        {
            UIMover mover = obj.GetComponent<UIMover>();
            
            if(mover != null)
            {
                pos = mover.gameObject.transform.position;
                if(IgnoreZ)
                {
                    pos.x += offset.x;
                    pos.y += offset.y;
                }
                else
                {
                    pos += offset;
                }
                mover.MoveTo(pos);
            }
        }
    }

    void OnDestroy()
    {
        s_instance = null;
    }
    
    void Awake()
	{
		if ( awaked )
			return ;

		awaked = true;

        if( s_instance != null)
        {
            Debug.LogError("You can only have one instance of this singleton object in existence.");
            return ;
        }
        s_instance = this;
	}

	void Start()
	{
		if ( started )
			return ;

		started = true;
	}
}
