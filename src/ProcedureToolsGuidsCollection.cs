/*
 * Groups guids by addressable id and instance index: guid i of every AddGuids call for an id lands
 * in slot i, so several interactions using one tool share instance slots. TryGetGuids returns a
 * slot's guids, or an IndexOutOfRangeException inside a Try. Enumerating yields every stored guid
 * across all ids and slots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SELVEVIK.FunctionalPatterns;

public class ProcedureToolsGuidsCollection : IEnumerable<string> {

    private Dictionary<string, List<List<string>>> guidsToConnectToTools = new Dictionary<string, List<List<string>>>();

    public void AddGuids(string addressableID, List<string> toolInstanceGUIDs) {
        if (!guidsToConnectToTools.ContainsKey(addressableID)) {
            guidsToConnectToTools[addressableID] = new List<List<string>>();
        }
        List<List<string>> currentGuids = guidsToConnectToTools[addressableID];
        // Example: adding [a, b] then [c] for one id gives slots [[a, c], [b]]; the slot count
        // grows to the longest list seen.
        for (var i = 0; i < toolInstanceGUIDs.Count; i++) {
            if (i >= currentGuids.Count) {
                currentGuids.Add(new List<string>());
            }
            currentGuids[i].Add(toolInstanceGUIDs[i]);
        }
    }

    public Try<IEnumerable<string>> TryGetGuids(string addressableId, int index) {
        if (guidsToConnectToTools.ContainsKey(addressableId) && guidsToConnectToTools[addressableId].Count > index) {
            return guidsToConnectToTools[addressableId][index];
        }
        return new IndexOutOfRangeException();
    }

    public void Clear() {
        guidsToConnectToTools.Clear();
    }

    public IEnumerator<string> GetEnumerator() {
        return guidsToConnectToTools.Values.SelectMany(guid => guid).SelectMany(guid => guid).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() {
        return GetEnumerator();
    }
}
