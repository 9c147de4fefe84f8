/*
 * Shows text notifications one at a time in a popup that slides in by tweening its pivot, waits,
 * then slides out. Messages that arrive while a sequence plays are queued. Each finished sequence
 * shows the next one, and an empty queue hides the popup. Every display first waits for the reward
 * overlay to close, and callers can Invalidate the returned Message so it is skipped when its turn
 * comes.
 */
using Common.RewardOverlay;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Zenject;

public class NotificationController : MonoBehaviour
{
    public class Message
    {
        private int _id;

        public Message(string text, float duration)
        {
            Text = text;
            Duration = duration;
            // The Id is a hash of the text, so two messages with the same text share an Id.
            _id = Animator.StringToHash(Text);
        }

        public string Text { get; private set; }
        public float Duration { get; private set; }

        public int Id { get { return _id; } }
        public bool IsValid { get { return Duration > 0; } }

        public void Invalidate() { Duration = -1; }

    }

    public const float DefaultDuration = 3.0f;

    [SerializeField] private TMP_Text _messageText;
    [SerializeField] private RectTransform _messageTransform;

    [Header("Timing")]
    [SerializeField, Range(0, 2)]
    private float _popupShowDuration = 0.5f;
    [SerializeField, Range(0, 2)]
    private float _popupHideDuration = 0.5f;
    [SerializeField, Range(0, 2)]
    private float _initialDelay = 0.5f;

    private Queue<Message> _messages = new Queue<Message>();
    private Sequence _sequence;

    [Inject]
    private RewardController _rewardController;

    public Message QueueMessage(string messageText, float duration = DefaultDuration)
    {
        return AddMessageToQueue(messageText, duration);
    }

    private Message AddMessageToQueue(string messageText, float duration)
    {
        _messageTransform.gameObject.SetActive(true);

        Message message = new Message(messageText, duration);

        // When no sequence exists or it is no longer playing, the message is displayed at once
        // instead of queued.
        if (_sequence != null && _sequence.IsPlaying())
            _messages.Enqueue(message);
        else
            ShowMessagePopup(message);

        return message;
    }

    private void ShowNextMessageInQueue()
    {
        if (_messages.Any())
        {
            Message message = _messages.Dequeue();
            ShowMessagePopup(message);
        }
        else _messageTransform.gameObject.SetActive(false);
    }

    private void ShowMessagePopup(Message message)
    {
        _rewardController.WaitUntilOverlayIsClosed().Done(() =>
        {
            ShowMessage(message);
        });
    }

    private void ShowMessage(Message message)
    {
        _messageText.text = message.Text;

        // Finishes any tween still running under this controller's id before a new sequence
        // replaces it.
        DOTween.Complete(this);

        // An invalidated message (Duration -1), or one with zero duration, only updates the text
        // and moves on to the next queued message.
        if (!message.IsValid)
        {
            ShowNextMessageInQueue();
            return;
        }

        _sequence = DOTween.Sequence()
            .Append(_messageTransform.DOPivot(new Vector2(0.5f, 1.2f), _popupShowDuration).SetEase(Ease.OutBack))
            .AppendInterval(message.Duration)
            .Append(_messageTransform.DOPivot(new Vector2(0.5f, 0.0f), _popupHideDuration).SetEase(Ease.InBack))
            .AppendInterval(.1f).OnComplete(ShowNextMessageInQueue)
            .SetId(this);

        // The initial delay is prepended only when no other message is waiting in the queue.
        if (_messages.Count == 0)
            _sequence.PrependInterval(_initialDelay);

        _sequence.Play();
    }

}
