/*
 * Browser-style back and forward history of commands. It keeps a current command plus a back stack
 * sized 10 and a forward stack sized 3. Insert pushes the current command onto the back stack and
 * clears the forward stack. GoBack and GoForward move the current command to the opposite stack,
 * pop and re-run the next one, and make it current. Every change fires HistoryUpdatedSignal.
 */
using System.Linq;
using CalvaVan.Utils;
using UnityEngine;
using Zenject;

namespace SeldeTra.History
{
    public class HistoryController
    {
        private const int _historySize = 10;

        private const int _futureSize = 3;

        private readonly HistoryUpdatedSignal.Trigger _historyUpdatedTrigger;

        private readonly LimitedSizeStack<IHistoryCommand> _historyStack;

        private readonly LimitedSizeStack<IHistoryCommand> _futureStack;

        private IHistoryCommand _currentCommand;

        [Inject]
        public HistoryController(HistoryUpdatedSignal.Trigger historyUpdatedTrigger)
        {
            _historyUpdatedTrigger = historyUpdatedTrigger;
            _historyStack = new LimitedSizeStack<IHistoryCommand>(_historySize);
            _futureStack = new LimitedSizeStack<IHistoryCommand>(_futureSize);
        }

        public void ClearHistory()
        {
            _historyStack.Clear();
            _futureStack.Clear();
            _currentCommand = null;
            HistoryChanged();
        }

        public bool HasHistory()
        {
            return _historyStack.Any();
        }

        public void GoBack()
        {
            if (!_historyStack.Any())
                return;

            // Right after ClearHistory there is no current command, so nothing is pushed forward.
            if (_currentCommand != null)
                _futureStack.Push(_currentCommand);

            // Example: after inserting A, B and C, the back stack holds A and B with C current.
            // GoBack pushes C forward and runs B. GoForward then pushes B back and runs C again.
            IHistoryCommand backCommand = _historyStack.Pop();
            backCommand.Execute();
            _currentCommand = backCommand;
            HistoryChanged();
        }

        public void GoForward()
        {
            if (!_futureStack.Any())
                return;

            if (_currentCommand != null)
                _historyStack.Push(_currentCommand);

            IHistoryCommand forwardCommand = _futureStack.Pop();
            forwardCommand.Execute();
            _currentCommand = forwardCommand;
            HistoryChanged();
        }

        public void InsertAndExecute(IHistoryCommand command)
        {
            // Runs first, so a command that throws is never recorded.
            command.Execute();
            Insert(command);
        }

        public void Insert(IHistoryCommand command)
        {
            if (_currentCommand != null)
                _historyStack.Push(_currentCommand);
            // A new command discards any forward path.
            _futureStack.Clear();
            _currentCommand = command;
            HistoryChanged();
        }

        private void HistoryChanged()
        {
            _historyUpdatedTrigger.Fire();
        }

    }
}
