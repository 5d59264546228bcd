/*
 * ListItem is a UI row holding a name label and an integer Id, and it reports that Id through
 * OnRemoveEvent when removed. ListManager defines no behaviour.
 */
using Com.TheFallenGames.OSA.Core;
using SELVEVIK.Data;
using SELVEVIK.Lists.SceneObjects;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace SELVEVIK.Lists.Base
{
public class ListItem : MonoBehaviour
{

	
	public Text ItemName;
	

	public int Id;
	
	public UnityEventInt OnRemoveEvent;
	
	// Start is called before the first frame update
	void Start()
	{
		
	}

	// Update is called once per frame
	void Update()
	{
		
	}
	
	/// <summary>
	/// Listeners receive Id, which tells them which row asked to be removed.
	/// </summary>
	public virtual void OnRemove()
	{
		OnRemoveEvent.Invoke(Id);
	}

}    
    
    
    
    public class ListManager : MonoBehaviour
    {

	
	
	// Start is called before the first frame update
	void Start()
	{
		
	}

	// Update is called once per frame
	void Update()
	{
		
	}
	
    }
}
