/*
 * A serializable OSA views holder whose CollectViews adds nothing beyond what the base class
 * collects.
 */
using System;
using Com.TheFallenGames.OSA.Core;
using Com.TheFallenGames.OSA.DataHelpers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SELVEVIK.Lists.SceneObjects
{
	
	[Serializable]
	public class ScenebjectDataHolder : BaseItemViewsHolder
	{
        
		public override void CollectViews()
		{
			base.CollectViews();
			
		}
	}
}
