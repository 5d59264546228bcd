/*
 * Wraps the chat server's HTTP routes in static methods that each return a uPromise Promise. Each
 * method builds a BestHTTP request from ApplicationConfig.ServerEndPoint and the active domain,
 * adds the JSON content type, token and platform headers, sends it, and returns the promise of a
 * Deferred that the response callback settles later. On success the response text is deserialized
 * with Json.NET into the promised type. No state is kept between calls: the endpoint, domain and
 * token are read from ApplicationConfig each time a method runs.
 */
using BestHTTP;
using Newtonsoft.Json;
using SELVEVIK.NetworkManager;
using System.Collections.Generic;
using System;
using System.Text;
using UnityEngine;
using uPromise;
using SELVEVIK.Static;

public class ChatNetworkManager
{


    /// <summary>
    /// The response is parsed as the ChatMessage the promise declares.
    /// </summary>
    public static Promise<ChatMessage> GetAllConversations()
    {
        // The Deferred is created before the request so the callback closure can settle it;
        // callers receive its promise right away and must attach Then or Fail to get the result.
        Deferred<ChatMessage> deferred = new Deferred<ChatMessage>();
        HTTPRequest request = new HTTPRequest(
            new Uri($"{ApplicationConfig.ServerEndPoint}/ChatAPI/{ApplicationConfig.ActiveDomain}/GetAllConversations"),
            HTTPMethods.Get,
            (req, res) =>
            {

                // Only a response that BestHTTP marks as successful is parsed; any other status
                // goes to the rejection branch.
                if (res.IsSuccess)
                {
                    // The response text must match the JSON shape of ChatMessage; the parsed
                    // object is what the caller's Then handler receives.
                    ChatMessage responseData = JsonConvert.DeserializeObject<ChatMessage>(res.DataAsText);
                    deferred.Resolve(responseData);
                }
                else
                {
                    // Failure rejects with the raw response body text.
                    deferred.Reject<string>(res.DataAsText);
                }
            });

        request.SetHeader("Content-Type", "application/json");
        // Every chat request sends the current token and active domain, so both must be set before
        // calling.
        request.AddHeader("token", ApplicationConfig.ApplicationToken);
        request.AddHeader("platform", NetworkManager.GetOperationSystem());
        // Send does not wait for the response; the callback above runs later, after this method
        // has already returned the promise.
        request.Send();
        return deferred.Promise;
    }

    /// <summary>
    /// Reads the contact list. A JSON array body resolves with a list, so "[]" gives an empty list
    /// rather than a failure.
    /// </summary>
    public static Promise<List<Contact>> GetContacts()
    {
        Deferred<List<Contact>> deferred = new Deferred<List<Contact>>();
        HTTPRequest request = new HTTPRequest(
            new Uri($"{ApplicationConfig.ServerEndPoint}/ChatAPI/{ApplicationConfig.ActiveDomain}/GetContacts"),
            HTTPMethods.Get,
            (req, res) =>
            {
                
                if (res.IsSuccess)
                {

                    // The raw response text is logged on success only, before parsing.
                    Debug.Log(res.DataAsText);

                    // The body must be a JSON array; each element is mapped onto a Contact.
                    var responseData = JsonConvert.DeserializeObject<List<Contact>>(res.DataAsText);
                    deferred.Resolve(responseData);
                }
                else
                {
                    deferred.Reject<string>(res.DataAsText);
                }
            });

        request.SetHeader("Content-Type", "application/json");
        request.AddHeader("token", ApplicationConfig.ApplicationToken);
        request.AddHeader("platform", NetworkManager.GetOperationSystem());
        request.Send();
        return deferred.Promise;
    }
    /// <summary>
    /// Sends a GET to UpdateContact with no body and parses a contact list.
    /// </summary>
    public static Promise<Contact> AddContact()
    {
        Deferred<Contact> deferred = new Deferred<Contact>();
        HTTPRequest request = new HTTPRequest(
            new Uri($"{ApplicationConfig.ServerEndPoint}/ChatAPI/{ApplicationConfig.ActiveDomain}/UpdateContact"),
            HTTPMethods.Get,
            (req, res) =>
            {

                if (res.IsSuccess)
                {
                    var responseData = JsonConvert.DeserializeObject<List<Contact>>(res.DataAsText);
                    ((Deferred)deferred).Resolve(responseData);
                }
                else
                {
                    deferred.Reject<string>(res.DataAsText);
                }
            });

        request.SetHeader("Content-Type", "application/json");
        request.AddHeader("token", ApplicationConfig.ApplicationToken);
        request.AddHeader("platform", NetworkManager.GetOperationSystem());
        request.Send();
        return deferred.Promise;

    }


    /// <summary>
    /// Uses PUT with a JSON body, unlike the GET routes above, and resolves with the ChatMessage
    /// the server returns.
    /// </summary>
    public static Promise<ChatMessage> UpdateConversation(
     Conversation conversation
 )
    {
        Deferred<ChatMessage> deferred = new Deferred<ChatMessage>();
        HTTPRequest request = new HTTPRequest(
            new Uri($"{ApplicationConfig.ServerEndPoint}/ChatAPI/{ApplicationConfig.ActiveDomain}/UpdateConversation"),
            HTTPMethods.Put,
            (req, res) =>
            {

                if (res.IsSuccess)
                {
                    ChatMessage responseData = JsonConvert.DeserializeObject<ChatMessage>(res.DataAsText);
                    deferred.Resolve(responseData);
                }
                else
                {
                    deferred.Reject<string>(res.DataAsText);
                }
            });

        request.SetHeader("Content-Type", "application/json");
        request.AddHeader("token", ApplicationConfig.ApplicationToken);
        request.AddHeader("platform", NetworkManager.GetOperationSystem());
        // The conversation is serialized to JSON and sent as the UTF-8 request body.
        string body = JsonConvert.SerializeObject(conversation);
        // RawData must be assigned before Send, because the request is dispatched with whatever
        // body it has at that moment.
        request.RawData = Encoding.UTF8.GetBytes(body);
        request.Send();
        return deferred.Promise;
    }

    /// <summary>
    /// Uses the same PUT pattern as UpdateConversation, but the body is the message being sent; the
    /// promise resolves with the server's reply parsed as a ChatMessage.
    /// </summary>
    public static Promise<ChatMessage> SendMessage(ChatMessage message)
    {
        Deferred<ChatMessage> deferred = new Deferred<ChatMessage>();
        HTTPRequest request = new HTTPRequest(
            new Uri($"{ApplicationConfig.ServerEndPoint}/ChatAPI/{ApplicationConfig.ActiveDomain}/SendMessage"),
            HTTPMethods.Put,
            (req, res) =>
            {

                if (res.IsSuccess)
                {
                    ChatMessage responseData = JsonConvert.DeserializeObject<ChatMessage>(res.DataAsText);
                    deferred.Resolve(responseData);
                }
                else
                {
                    deferred.Reject<string>(res.DataAsText);
                }
            });

        request.SetHeader("Content-Type", "application/json");
        request.AddHeader("token", ApplicationConfig.ApplicationToken);
        request.AddHeader("platform", NetworkManager.GetOperationSystem());

        // Json.NET serializes the message's public members into the request body, so the server
        // sees the fields the message currently holds.
        string body = JsonConvert.SerializeObject(message);

        request.RawData = Encoding.UTF8.GetBytes(body);
        request.Send();
        return deferred.Promise;
    }



    /// <summary>
    /// Uses the lowercase chat route, separate from the ChatAPI routes above, and returns a list of
    /// schemas.
    /// </summary>
    public static Promise<List<ConversationSchema>> GetMyConversations()
    {
        // This log and the one in the callback bracket the request, so the console shows when it
        // was sent and what came back.
        Debug.Log("Getting conversations from server");
        Deferred<List<ConversationSchema>> deferred = new Deferred<List<ConversationSchema>>();
        HTTPRequest request = new HTTPRequest(
            new Uri($"{ApplicationConfig.ServerEndPoint}/chat/{ApplicationConfig.ActiveDomain}/getAllConversations"),
            HTTPMethods.Get,
            (req, res) =>
            {
                // The body is logged before the success check, so both successful and failed
                // responses appear in the log.
                Debug.Log(res.DataAsText);
                if (res.IsSuccess)
                {
                    // Each element of the returned JSON array becomes a ConversationSchema; an
                    // empty array resolves with an empty list.
                    var responseData = JsonConvert.DeserializeObject<List<ConversationSchema>>(res.DataAsText);
                    deferred.Resolve(responseData);
                }
                else
                {
                    deferred.Reject<string>(res.DataAsText);
                }
            });

        request.SetHeader("Content-Type", "application/json");
        request.AddHeader("token", ApplicationConfig.ApplicationToken);
        request.AddHeader("platform", NetworkManager.GetOperationSystem());
        request.Send();
        return deferred.Promise;
    }
}
