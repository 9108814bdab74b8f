/*
 * Shows one fitness rule's name on a button and, when clicked, raises onSelect with that rule.
 * Setup must run first to bind the rule; before that the event passes null.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Ricimi;
using UnityEngine.Events;

public class FitnessRuleButton : MonoBehaviour
{
    [Serializable]
    public class BotFittnessRuleButtonSelectEvent : UnityEvent<FitnessManagerConfigData.BotFitnessRuleData> { }

    //
    // Public
    //

    public BasicButton selectButton;
    public Text botFittnessRuleText;

    /// <summary>
    /// Created here so listeners can be added right after Instantiate, before Start has run.
    /// </summary>
    public BotFittnessRuleButtonSelectEvent onSelect = new BotFittnessRuleButtonSelectEvent();

    //
    // Private
    //

    protected FitnessManagerConfigData.BotFitnessRuleData botFitnessRule;

    void Start()
    {
        selectButton.onClicked.AddListener(ClickEvent);
    }

    public void Setup(FitnessManagerConfigData.BotFitnessRuleData _botFitnessRule)
    {
        botFitnessRule = _botFitnessRule;
        botFittnessRuleText.text = botFitnessRule.name;
    }

    void Update()
    {

    }

    private void ClickEvent()
    {
        onSelect.Invoke(botFitnessRule);
    }
}
