// Stand-in for the company backend's task routes (TaskManagement/*): tasks of a workspace, their
// comments (added through AddComment, or sent with the task by a client that made them offline),
// completion and lock. A new task tells each user it is assigned to in a notification.
// Callers: TasksNetworkManager (TaskListController, CreateTaskController, TaskCommentsController,
// TaskDelete, TaskListObjectController). A deleted task answers "Deleted" to a change.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Backend
{
    internal static class TaskRoutes
    {
        public static void Map(BackendHost host)
        {
            host.Map("POST", "TaskManagement/{ws}/CreateTask", CreateTask);
            host.Map("PUT", "TaskManagement/{ws}/UpdateTask", UpdateTask);
            host.Map("GET", "TaskManagement/{ws}/{userId}/GetTasks", GetTasks);
            host.Map("GET", "TaskManagement/{ws}/{id}/GetTask", call => WithTask(call, Reply.Json));
            host.Map("PUT", "TaskManagement/{ws}/{id}/AddComment", AddComment);
            host.Map("POST", "TaskManagement/{ws}/{id}/toggle-task-status", call => Toggle(call, "IsCompleted"));
            host.Map("PUT", "TaskManagement/{ws}/{id}/toggle-lock-task", call => Toggle(call, "IsLocked"));
            host.Map("DELETE", "TaskManagement/{ws}/{id}/delete", Delete);
        }

        private static JObject Task(Call call, string id)
        {
            return call.Store.Find("tasks", task => Store.Is(task, "Workspace", call["ws"]) && Store.Is(task, "TaskDataIdentifier", id));
        }

        private static Reply WithTask(Call call, Func<JObject, Reply> answer)
        {
            JObject task = Task(call, call["id"]);
            if (task == null)
            {
                return Reply.Error(532, "No task " + call["id"]);
            }
            return (bool)(task["IsDeleted"] ?? false) ? Reply.Error(534, "Deleted") : answer(task);
        }

        private static bool Involves(JObject task, string userId)
        {
            return Store.Is(task["CreatedBy"] as JObject ?? new JObject(), "_id", userId)
                   || (task["AssignedTo"] as JArray ?? new JArray()).OfType<JObject>().Any(user => Store.Is(user, "_id", userId));
        }

        /// <summary>The tasks the user made or is assigned, deleted ones left out.</summary>
        private static Reply GetTasks(Call call)
        {
            return Reply.Json(new JArray(call.Store.All("tasks").Where(task =>
                Store.Is(task, "Workspace", call["ws"]) && !(bool)(task["IsDeleted"] ?? false) && Involves(task, call["userId"]))));
        }

        private static Reply CreateTask(Call call)
        {
            JObject task = call.Object;
            if (string.IsNullOrEmpty((string)task["TaskDataIdentifier"]))
            {
                task["TaskDataIdentifier"] = Guid.NewGuid().ToString();
            }
            if (Task(call, (string)task["TaskDataIdentifier"]) != null)
            {
                return Reply.Error(531, "Task exists");
            }
            task["_id"] = Store.NewId();
            if (task["CreatedBy"] == null || task["CreatedBy"].Type == JTokenType.Null)
            {
                task["CreatedBy"] = Store.Public(call.User);
            }
            task["CreatedIn"] = task["LastUpdated"] = Store.Now();
            task["IsDirty"] = false;
            task["Workspace"] = call["ws"];
            call.Store.Add("tasks", task);
            foreach (JObject user in (task["AssignedTo"] as JArray ?? new JArray()).OfType<JObject>())
            {
                NotificationRoutes.Notify(call.Store, (string)user["_id"], call["ws"], "task", "task_assigned",
                    "New task", (string)task["HeadLine"], (string)task["TaskDataIdentifier"]);
            }
            return Reply.Json(task);
        }

        private static Reply UpdateTask(Call call)
        {
            JObject task = call.Object;
            JObject old = Task(call, (string)task["TaskDataIdentifier"]);
            if (old == null)
            {
                return Reply.Error(532, "No task " + task["TaskDataIdentifier"]);
            }
            if ((bool)(old["IsDeleted"] ?? false))
            {
                return Reply.Error(534, "Deleted");
            }
            task["_id"] = old["_id"];
            task["CreatedIn"] = old["CreatedIn"];
            var comments = task["AttachedComments"] as JArray ?? old["AttachedComments"] as JArray ?? new JArray();
            foreach (JObject comment in comments.OfType<JObject>().Where(comment => string.IsNullOrEmpty((string)comment["_id"])))
            {
                comment["_id"] = Store.NewId();
            }
            task["AttachedComments"] = comments;
            task["LastUpdated"] = Store.Now();
            task["IsDirty"] = false;
            task["Workspace"] = call["ws"];
            old.Replace(task);
            return Reply.Json(task);
        }

        private static Reply AddComment(Call call)
        {
            return WithTask(call, task =>
            {
                var comment = call.Object["newComment"] as JObject;
                if (comment == null)
                {
                    return Reply.Error(534, "No comment");
                }
                comment["_id"] = Store.NewId();
                comment["CreatedIn"] = Store.Now();
                if (comment["CreatedBy"] == null || comment["CreatedBy"].Type == JTokenType.Null)
                {
                    comment["CreatedBy"] = Store.Public(call.User);
                }
                var comments = task["AttachedComments"] as JArray;
                if (comments == null)
                {
                    task["AttachedComments"] = comments = new JArray();
                }
                comments.Add(comment);
                task["LastUpdated"] = Store.Now();
                return Reply.Json(comments);
            });
        }

        private static Reply Toggle(Call call, string field)
        {
            return WithTask(call, task =>
            {
                task[field] = !(bool)(task[field] ?? false);
                task["LastUpdated"] = Store.Now();
                return Reply.Json(task);
            });
        }

        private static Reply Delete(Call call)
        {
            return WithTask(call, task =>
            {
                task["IsDeleted"] = true;
                task["DeleteDate"] = Store.Now();
                task["DeletedBy"] = call.User["_id"];
                return Reply.Ok();
            });
        }
    }
}
