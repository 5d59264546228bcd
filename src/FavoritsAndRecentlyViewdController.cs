/*
 * Keeps two quick-access lists of procedures, favorites and recently viewed, each in a dictionary
 * keyed by procedure identifier. Each list is cached per domain and user with ES3, fetched from
 * the server and drawn into its own viewer. Start matches the viewers by name, loads both lists,
 * then passes item clicks and context-menu actions on as events. Favorites change locally first:
 * the dictionary is edited, saved and redrawn, then the add or remove request is sent, and the
 * added or removed event fires only if that request succeeds. Recently viewed items added locally
 * are neither saved nor sent, and the next load from cache or server replaces the dictionary.
 */
using System;
using System.Collections.Generic;
using BestHTTP;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using JetBrains.Annotations;
using SELVEVIK.ContextMenu;
using SELVEVIK.Data;
using SELVEVIK.NetworkManagement.Core;
using MaterialUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using InnovationJam.UI.ScriptableData;
using SELVEVIK.Static;

public class FavoritsAndRecentlyViewdController : FrontlineUIController
{
	/// <summary>
	/// Raised with a deleted item's identifier. It is connected in Start so that the item also
	/// leaves the favorites.
	/// </summary>
	[SerializeField] private ScriptableEventListener<string> knowledgeBaseItemDeletedEvent;
	private Viewer<QuickAccessPanelData, QuickAccessPanelItemEvents> favoritesViewer;
	private Viewer<QuickAccessPanelData, QuickAccessPanelItemEvents> recentlyViewedViewer;
	/// <summary>
	/// Set only after a successful server fetch. Once it is true, later calls that find a local
	/// cache skip the request.
	/// </summary>
	private bool favoritesSynced;
	private bool recentlyViewedSynced;
	
	private const string GET_ALL_FAVORITES_API = "favorite-items/get";
	/// <summary>
	/// For id "p1" this gives "favorite-items/p1/remove", which is appended after the route and the
	/// domain or workspace.
	/// </summary>
	private string RemoveFavoriteAPI(string id) => $"favorite-items/{id}/remove";
	private const string GET_ALL_RECENTLY_VIEWED_API = "recent-items/get";
	private const string ADD_FAVORITE_API = "favorite-items/add";
	private const string FAVORITES_KEY_ENDING = "favorites";
	private const string RECENTLY_VIEWED_KEY_ENDING = "recentlyViewed";
	private const string PROCEDURE_MANAGEMENT_ROUTE = "ProcedureManagment";
	
	/// <summary>
	/// Raised with the procedure identifier and project from either list; both flags are always
	/// false here.
	/// </summary>
	public event Action<string, string, bool, bool> onItemClicked;
	public event Action<string, string> onMoveToItemClicked;
	public event Action<string> onFavoriteAdded;
	public event Action<string> onFavoriteRemoved;
	
	private void Start()
	{
		// Guests get no lists: the component removes itself before any viewer, request or event
		// listener is set up.
		if (ApplicationConfig.IsLoggedAsGuest)
		{
			Destroy(this);
			return;
		}

		if (TryGetAllViewers(out QuickAccessPanelViewer[] viewers))
		{
			foreach (QuickAccessPanelViewer viewer in viewers)
			{
				// Names are lowercased before matching "favorites". Every other viewer becomes the
				// recently viewed one, so if there are several, the last one found wins.
				if (viewer.gameObject.name.ToLower().Contains(FAVORITES_KEY_ENDING))
				{
					favoritesViewer = viewer;
				}
				else
				{
					recentlyViewedViewer = viewer;
				}
			}
		}
		
		
		// Loading runs before the click handlers are attached. The draw callbacks still apply
		// because they are added inside the load methods.
		GetAllFavoritesItems();
		GetAllRecentlyViewedItems();

		if (favoritesViewer)
		{
			QuickAccessPanelItemEvents events = favoritesViewer.GetEvents();	
			events.OnItemClicked += (id, project) =>
			{
				onItemClicked?.Invoke(id, project, false, false);
			};
			
			events.onMoreOptionsClicked +=OpenFavoriteContextMenu;
		}
		
		if (recentlyViewedViewer)
		{
			QuickAccessPanelItemEvents events = recentlyViewedViewer.GetEvents();
			events.OnItemClicked += (id, project) =>
			{
				onItemClicked?.Invoke(id, project, false, false);
			};

			events.onMoreOptionsClicked += OpeRecentlyViewedContextMenu;
		}
		
		knowledgeBaseItemDeletedEvent.Connect(this, OnKnowledgeBaseItemDeleted);
	}

	
	private Dictionary<string, QuickAccessPanelItemData> favoritesItems = new Dictionary<string, QuickAccessPanelItemData>();
	private Dictionary<string, QuickAccessPanelItemData> recentlyViewedItems = new Dictionary<string, QuickAccessPanelItemData>();
	
	/// <summary>
	/// Calls callback up to twice: once straight away with the cached data, and again after the
	/// server reply. When a cache exists and a sync has already succeeded, only the cached call
	/// happens. If a viewer is present, each call also redraws it.
	/// </summary>
	public void GetAllFavoritesItems(Action<Dictionary<string, QuickAccessPanelItemData>> callback = null)
	{
		if (favoritesViewer)
		{
			callback += (list) =>
			{
				favoritesViewer.Draw(new QuickAccessPanelData()
				{
					AllItems = list
				});
			};
		}
		
		
		// A missing or unreadable cache leaves the current in-memory dictionary in place for the
		// first callback.
		if (TryToGetLocal(out var list2, FAVORITES_KEY_ENDING))
		{
			favoritesItems = list2;

			if (favoritesSynced)
			{
				callback?.Invoke(favoritesItems);
				return;	
			}
		}
		
		callback?.Invoke(favoritesItems);
		
		// Duplicate identifiers in the reply collapse to the last one. If the request fails, only
		// the error is logged and favoritesSynced stays false, so the next call tries again.
		GetAll((retsult) =>
			{
				favoritesItems.Clear();
				
				foreach (var result in retsult)
				{
					favoritesItems[result.ProcedureIdentifier] = result;
				}
				
				// Saving also redraws the viewer, so with a viewer present the list is drawn a
				// second time by the callback just after.
				TryToSaveLocal(FAVORITES_KEY_ENDING, favoritesItems, favoritesViewer);
				
				callback?.Invoke(favoritesItems);
				
				favoritesSynced = true;
			},
			GET_ALL_FAVORITES_API);
	}

	/// <summary>
	/// Same flow as GetAllFavoritesItems, applied to the recently viewed list and its own sync
	/// flag.
	/// </summary>
	public void GetAllRecentlyViewedItems(Action<Dictionary<string, QuickAccessPanelItemData>> callback = null) 
	{
		if (recentlyViewedViewer)
		{
			callback += (list) =>
			{
				recentlyViewedViewer.Draw(new QuickAccessPanelData()
				{
					AllItems = list
				});
			};
		}
		

		if (TryToGetLocal(out var list, RECENTLY_VIEWED_KEY_ENDING))
		{
			recentlyViewedItems = list;
			
			if (recentlyViewedSynced)
			{
				callback?.Invoke(recentlyViewedItems);
				return;	
			}
		}
		
		callback?.Invoke(recentlyViewedItems);
		
		GetAll((retsult) =>
		{
			recentlyViewedItems.Clear();
				
			foreach (var result in retsult)
			{
				recentlyViewedItems[result.ProcedureIdentifier] = result;
			}
				
			TryToSaveLocal(RECENTLY_VIEWED_KEY_ENDING, recentlyViewedItems, recentlyViewedViewer);
				
			callback?.Invoke(recentlyViewedItems);
				
			recentlyViewedSynced = true;
			
		}, GET_ALL_RECENTLY_VIEWED_API);
	}
	
	private static void GetAll(Action<QuickAccessPanelItemData[]> onSuccess, string getApi)
	{
		// For active domain "d1" and the favorites endpoint, the URL is
		// "ProcedureManagment/d1/favorite-items/get".
		GenericNetwork<QuickAccessPanelItemData[]>.Get(
			onSuccess,
			err => { Debug.LogError(err.Message); },
			$"{PROCEDURE_MANAGEMENT_ROUTE}/{ApplicationConfig.ActiveDomain}/{getApi}");
	}

	private void TryToSaveLocal(string keyEnding,Dictionary<string, QuickAccessPanelItemData> list, Viewer<QuickAccessPanelData, QuickAccessPanelItemEvents> viewer)
	{
		// The key joins domain, user id and ending with no separator, so "d1", "42" and
		// "favorites" give "d142favorites". TryToGetLocal builds the same key.
		string key = $"{ApplicationConfig.ActiveDomain}{ApplicationConfig.ActiveUser.id}{keyEnding}";

		try
		{
			ES3.Save(key, list);
		}
		catch (Exception)
		{
			// A failed save only logs a warning; the viewer is still redrawn from memory.
			Debug.LogWarning($"Failed to save {keyEnding} items.");
		}
		
		if (viewer)
		{
			viewer.Draw(new QuickAccessPanelData()
			{
				AllItems = list
			});
		}
	}
	
	/// <summary>
	/// Returns true only when the key exists and loads. Otherwise result is null and the caller
	/// keeps its current dictionary.
	/// </summary>
	private bool TryToGetLocal(out Dictionary<string, QuickAccessPanelItemData> result, string keyEnd)
	{
		string key = $"{ApplicationConfig.ActiveDomain}{ApplicationConfig.ActiveUser.id}{keyEnd}";

		result = null;
		if (ES3.KeyExists(key))
		{
			try
			{
				result = ES3.Load<Dictionary<string, QuickAccessPanelItemData>>(key);
			}
			catch (Exception)
			{
				Debug.LogWarning("Failed to load local favorites items.");
				return false;
			}
			
			return true;
		}

		return false;
	}

	private void OnKnowledgeBaseItemDeleted(string obj)
	{
		RemoveFavorite(obj);
	}
	

	public void RemoveFavorite(Procedure item) => RemoveFavorite(item.ProcedureIdentifier);
	
	/// <summary>
	/// Does nothing for an identifier that is not a favorite. The local removal is saved and drawn
	/// before the request and is not restored if the request fails. The event and toast wait for
	/// success.
	/// </summary>
	public void RemoveFavorite(string identifier)
	{
		if (favoritesItems.ContainsKey(identifier) == false)
			return;

		favoritesItems.Remove(identifier);
		
		TryToSaveLocal(FAVORITES_KEY_ENDING, favoritesItems, favoritesViewer);
		
		GenericNetwork<HTTPResponse>.Delete(
			(res) =>
			{
				Debug.Log(res.Message);
				onFavoriteRemoved?.Invoke(identifier);
				
				ToastManager.Show("The item has been successfully removed from favorites.");
			},
			(err) =>
			{
				if (err.StatusCode == 531) //Alreade exist
				{
					Debug.LogError("Favorite already exists.");
				}
				Debug.LogError(err.Message);
			},
			$"{PROCEDURE_MANAGEMENT_ROUTE}/{ApplicationConfig.ActiveDomain}/{RemoveFavoriteAPI(identifier)}");
	}
	
	/// <summary>
	/// Same as the one-argument overload, except that the request path uses the given workspace
	/// instead of the active domain.
	/// </summary>
	public void RemoveFavorite(string identifier, string workspace)
	{
		if (favoritesItems.ContainsKey(identifier) == false)
			return;

		favoritesItems.Remove(identifier);
		
		TryToSaveLocal(FAVORITES_KEY_ENDING, favoritesItems, favoritesViewer);
		
		GenericNetwork<HTTPResponse>.Delete(
			(res) =>
			{
				Debug.Log(res.Message);
				onFavoriteRemoved?.Invoke(identifier);

				ToastManager.Show("The item has been successfully removed from favorites.");
			},
			(err) =>
			{
				if (err.StatusCode == 531) //Alreade exist
				{
					Debug.LogError("Favorite already exists.");
				}
				Debug.LogError(err.Message);
			},
			$"{PROCEDURE_MANAGEMENT_ROUTE}/{workspace}/{RemoveFavoriteAPI(identifier)}");
	}


	
	/// <summary>
	/// Overwrites any existing entry for the identifier, saves and redraws, then posts it under the
	/// active domain and project.
	/// </summary>
	public void AddFavorite(Procedure item)
	{
		favoritesItems[item.ProcedureIdentifier] = GetData(item);
		TryToSaveLocal(FAVORITES_KEY_ENDING, favoritesItems, favoritesViewer);
	
		UpdateFavorite(favoritesItems[item.ProcedureIdentifier]);
	}

	/// <summary>
	/// Stores the given project name and reference, and posts under the given workspace.
	/// </summary>
	public void AddFavorite(Procedure item, string workspace, string projectName, string projectRef)
	{
		favoritesItems[item.ProcedureIdentifier] = GetData(item, projectName, projectRef);
		TryToSaveLocal(FAVORITES_KEY_ENDING, favoritesItems, favoritesViewer);
		UpdateFavorite(favoritesItems[item.ProcedureIdentifier], workspace, projectRef);
	}
	
	
	private void UpdateFavorite(QuickAccessPanelItemData data)
	{
		Action<HTTPResponse> onSuccess = (res) =>
		{
			Debug.Log(res.Message);
			onFavoriteAdded?.Invoke(data.ProcedureIdentifier);
			ToastManager.Show($"'{data.ProcedureName}' added to favorites.");
		};
		
		Action<HTTPResponse> onError = (err) =>
		{
			if (err.StatusCode == 531) //Alreade exist
			{
				Debug.LogError("Favorite already exists.");
			}

			Debug.LogError(err.Message);
		};
		
		GenericNetwork<HTTPResponse>.Post(onSuccess, onError, $"{PROCEDURE_MANAGEMENT_ROUTE}/{ApplicationConfig.ActiveDomain}/{ADD_FAVORITE_API}",
			new AddFavoriteData()
		{
			itemId = data.ProcedureIdentifier,
			currentProjectId = ApplicationConfig.ActiveProject.ProjectIdentifier
		});
	}

	/// <summary>
	/// Unlike the other overload, a 531 reply is shown to the user as a toast as well as being
	/// logged.
	/// </summary>
	private void UpdateFavorite(QuickAccessPanelItemData data, string workspace, string projectIdentifier)
	{
		Action<HTTPResponse> onSuccess = (res) =>
		{
			Debug.Log(res.Message);
			onFavoriteAdded?.Invoke(data.ProcedureIdentifier);
			ToastManager.Show($"'{data.ProcedureName}' added to favorites.");
		};
		
		Action<HTTPResponse> onError = (err) =>
		{
			if (err.StatusCode == 531) //Alreade exist
			{
				ToastManager.Show("Favorite already exists.");
			}

			Debug.LogError(err.Message);
		};
		
		GenericNetwork<HTTPResponse>.Post(onSuccess, onError, $"{PROCEDURE_MANAGEMENT_ROUTE}/{workspace}/{ADD_FAVORITE_API}",
			new AddFavoriteData()
			{
				itemId = data.ProcedureIdentifier,
				currentProjectId = projectIdentifier
			});
	}

	
	/// <summary>
	/// Fills the project fields from the active project.
	/// </summary>
	private QuickAccessPanelItemData GetData(Procedure item) => GetData(item, ApplicationConfig.ActiveProject.ProjectName, ApplicationConfig.ActiveProject.ProjectIdentifier);
	
	
	private QuickAccessPanelItemData GetData(Procedure item, string ProjectName, string ProjectRef)
	{
		return new QuickAccessPanelItemData() 
		{
			ProcedureIdentifier = item.ProcedureIdentifier,
			ProcedureName = item.ProcedureName,
			ProjectName = ProjectName,
			ProjectRef = ProjectRef,
			ProcedureType = item.ProcedureType
		};
	}


	/// <summary>
	/// In the move event, the project identifier comes first, then the procedure identifier.
	/// </summary>
	public void OpenFavoriteContextMenu(string procedureIdentifier, string projectIdentifier)
	{
		ContextMenuItemData goToItem = new ContextMenuItemData()
		{
			Text = () => "Open item in location",
			Callback = () => onMoveToItemClicked?.Invoke(projectIdentifier, procedureIdentifier)
		};
		
		ContextMenuItemData removeFromFav = new ContextMenuItemData()
		{
			Text = () => "Remove from list",
			Icon = AppIcons.Type.RemoveFromFavorites,
			IconColor = ContentColor.Red,
			Callback = () => RemoveFavorite(procedureIdentifier)
		};
		
		FrontlineContextMenuManager.OpenContextMenu(new ContextMenuItemData[]{goToItem, removeFromFav});
	}
	
	
	/// <summary>
	/// Recently viewed items only get the open-in-location entry and cannot be removed from this
	/// menu.
	/// </summary>
	private void OpeRecentlyViewedContextMenu(string procedureIdentifier, string projectIdentifier)
	{
		ContextMenuItemData goToItem = new ContextMenuItemData()
		{
			Text = () => "Open item in location",
			Callback = () => onMoveToItemClicked?.Invoke(projectIdentifier, procedureIdentifier)
		};
		
		FrontlineContextMenuManager.OpenContextMenu(new ContextMenuItemData[]{goToItem});
	}

	/// <summary>
	/// Checks the in-memory dictionary, which may hold cached data until the server fetch
	/// completes.
	/// </summary>
	public bool IsFavorite(string identifier)
	{
		return favoritesItems.ContainsKey(identifier);
	}

	/// <summary>
	/// A null item is ignored. The entry replaces any entry with the same identifier and is only
	/// kept in memory and drawn, not saved or sent. ProjectName comes from the active project,
	/// while ProjectRef comes from the item.
	/// </summary>
	public void AddLocalRecentlyViewedItem(Procedure item)
	{
		if (item == null)
			return;
		
		recentlyViewedItems[item.ProcedureIdentifier] = new QuickAccessPanelItemData()
		{
			ProcedureIdentifier = item.ProcedureIdentifier,
			ProcedureName = item.ProcedureName,
			ProcedureType = item.ProcedureType,
			ProjectName = ApplicationConfig.ActiveProject.ProjectName,
			ProjectRef = item.ProjectRef
		};

		if (recentlyViewedViewer)
		{
			recentlyViewedViewer.Draw(new QuickAccessPanelData()
			{
				AllItems = recentlyViewedItems
			});
		}
	}

	/// <summary>
	/// Request body of the add-favorite POST.
	/// </summary>
	private class AddFavoriteData
	{
		public string itemId;
		public string currentProjectId;
	}
	
}
