using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Zenject;

namespace Common.EventLog
{
    /// <summary>
    /// Keeps the game's log as text and a list of labelled debug commands that a debug menu can
    /// run.
    /// </summary>
    public class DebugConsole : IInitializable, IDisposable
    {
        private readonly StringBuilder _text = new StringBuilder();
        private readonly Dictionary<string, Action> _commands = new Dictionary<string, Action>();

        public string Text { get { return _text.ToString(); } }
        public IEnumerable<string> Commands { get { return _commands.Keys; } }

        public void Initialize()
        {
            Application.logMessageReceived += HandleLog;
        }

        public void Dispose()
        {
            Application.logMessageReceived -= HandleLog;
        }

        /// <summary>
        /// A second command with the same label replaces the first.
        /// </summary>
        public void AddCommand(string label, Action action)
        {
            _commands[label] = action;
        }

        public void RunCommand(string label)
        {
            Action action;
            if (_commands.TryGetValue(label, out action)) action();
        }

        private void HandleLog(string message, string stackTrace, LogType type)
        {
            _text.AppendFormat("[{0:HH:mm:ss}] {1}: {2}", DateTime.Now, type, message).AppendLine();
        }
    }
}
