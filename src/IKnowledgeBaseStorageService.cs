/*
 * Declares knowledge-base lookups that return uPromise promises: all projects, and for one project
 * its folders, items and digital twin maps as string-keyed dictionaries. It also declares single
 * project and item lookups by identifier.
 */
using System.Collections.Generic;
using SELVEVIK.Data;
using uPromise;

public interface IKnowledgeBaseStorageService
{
    Promise<Dictionary<string, Project>> GetAllProjects();
    Promise<Project> GetProject(string projectIdentifier);
    Promise<Dictionary<string, Folder>> GetAllFoldersInProject(string projectIdentifier);
    Promise<Dictionary<string, Procedure>> GetAllItemsInProject(string projectIdentifier);
    Promise<Dictionary<string, FrontlineDigitalTwinMap>> GetAllDigitalTwinMapsInProject(string projectIdentifier);
    Promise<Procedure> GetItemById(string itemIdentifier);
}
