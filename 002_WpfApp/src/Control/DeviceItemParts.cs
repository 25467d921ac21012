using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using DevOperate;

namespace WpfApp.Control
{
    // What the device list's items (DeviceItem) use beside the device: the mixer task whose options the master
    // gain edits, its undo records, the settings and texts it reads.

    /// <summary>The options of the devices of a task (Id 0: no task), by device id.</summary>
    public class TaskData
    {
        public int Id;
        public Dictionary<string, object> Options = new Dictionary<string, object>();

        public T GetOption<T>(string gid) where T : class, new()
        {
            if (!(Options.TryGetValue(gid, out object o) && o is T t)) Options[gid] = t = new T();
            return t;
        }

        /// <summary>The task's options of one device (GetParam of it).</summary>
        public TaskData GetDev(string gid) { return new TaskData { Id = Id, Options = { { "", Options.TryGetValue(gid, out object o) ? o : null } } }; }
        public T GetParam<T>() where T : class, new() { return GetOption<T>(""); }
    }

    /// <summary>The task in edit (Data) and as last uploaded to the devices (ModuleData).</summary>
    public static class TaskOperate
    {
        public static TaskData Data = new TaskData();
        public static TaskData ModuleData = new TaskData();

        /// <summary>A copy of the task whose gain options stand apart from the task's.</summary>
        public static TaskData CopyData(TaskData d)
        {
            return new TaskData { Id = d.Id, Options = d.Options.ToDictionary(kv => kv.Key, kv => kv.Value is DevOption<DevGainOption> g ? new DevOption<DevGainOption> { Data = g.Data.UpdateValue(new DevGain("") { G = { Value = g.Data.G.Value }, GS = { Value = g.Data.GS.Value } }) } : kv.Value) };
        }
        public static T GetOption<T>(string gid) where T : class, new() { return Data.GetOption<T>(gid); }
        public static void UploadData() { ModuleData = CopyData(Data); }
        public static void GetData() { Data = CopyData(ModuleData); }
    }

    public class ChangeRecord
    {
        public DateTime RecordTime;
        public string EditName;
        public Action UndoAction, RedoAction;
        public Func<string> GetDescription1, GetDescription2;
    }

    /// <summary>The undo / redo records of the edits.</summary>
    public static class ChangeRecordManager
    {
        public static readonly Stack<ChangeRecord> Undo = new Stack<ChangeRecord>(), Redo = new Stack<ChangeRecord>();
        public static void AddChangeRecord(ChangeRecord r) { Undo.Push(r); Redo.Clear(); }
    }

    public enum ModuleTypes { EditMixer }

    /// <summary>Which parts of the project were changed since it was saved.</summary>
    public static class ProjectManager
    {
        public static readonly HashSet<ModuleTypes> Modified = new HashSet<ModuleTypes>();
        public static void SetModuleModified(ModuleTypes t) { Modified.Add(t); }
    }

    public static class SystemConfig
    {
        public static string LoginName = Environment.UserName;
        /// <summary>The master gain's mute switch (GS) is sent with the gain.</summary>
        public static bool DevEnableGainG = true;
        public static string DevImgTypePath = AppDomain.CurrentDomain.BaseDirectory;
    }

    public static class BasicProject
    {
        /// <summary>The program has started its project (devices listed).</summary>
        public static bool IsStarted = true;
    }

    public static class NetDevice
    {
        /// <summary>The master gain is locked while the device mutes it.</summary>
        public static bool GainLockInterface = true;
    }

    public static class DispatcherHelper
    {
        public static Dispatcher UIDispatcher { get { return Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher; } }
    }

    public static class LanguageManager
    {
        public static string GetValue(string key) { return AppHelper.Language.Instance().GetText(key); }
    }

    /// <summary>The program's texts, and the device a device id names.</summary>
    public static class TempData
    {
        public static string GetText(string guid, string key) { return AppHelper.Language.Instance().GetText(key); }
        public static DevRelatedInfo GetBindDev(string guid) { return guid != null && CSysMess.GuidAndDevRel.TryGetValue(guid, out DevRelatedInfo rel) ? rel : null; }
    }

    public static class ActionQueueExtensions
    {
        /// <summary>Runs the action after those queued before it, one at a time.</summary>
        public static void Exec(this Action action, BlockingCollection<Action> queue) { queue.Add(action); }

        public static T GetResource<T>(this ResourceDictionary res, string key) where T : class { return res?[key] as T ?? Application.Current?.TryFindResource(key) as T; }
    }
}
