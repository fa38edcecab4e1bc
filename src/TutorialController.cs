/*
 * Runs a one-time tutorial of popup steps. Show builds the step list, pauses the game and displays
 * the first step. Each release of the mouse or touch, or a click on a highlighted button, calls
 * OnClick, which undoes the current step and shows the next. After the last step the tutorial is
 * saved as completed and play resumes. Steps that highlight a real UI element move it under this
 * object and restore its place afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour
{
    public Text message;
    public RectTransform arrow;

    public RectTransform whale_menu;
    public RectTransform upgrages;
    public RectTransform window;

    public Button clicker;

    public RectTransform popup;

    [Header("pos: x, pos: y, rt: z")]
    public Vector3[] arrow_values;
    /// <summary>
    /// InitSteps reads arrow_values up to index 15 and popup_positions up to index 1, so the arrays
    /// need at least 16 and 2 entries.
    /// </summary>
    public Vector2[] popup_positions;

    public GameObject[] icons;

    /// <summary>
    /// InitSteps picks these by fixed index, so inserting or reordering entries changes which text
    /// each step shows.
    /// </summary>
    string[] messages =
    {
        "Welcome to the ocean! Even the mightiest megalodon must first learn to hunt and survive, so lets go through the basics. ",

        "Use stick on the left to swim under water.",

        "Use attack button to attack enemies. ",

        "Use jump button to jump",

        "Use speed button to run faster.",

        "Mind your health and stamina! Eat well and pick your fights smart to survive. ",

        "Don’t starve! Hunger turns you weak and damages your health. Keep you hunger bar full by eating on time.",

        "Attacks and dashes consume stamina. Once your stamina runs low, you have to rest.",

        "Take a look at radar to observe more sea dweller around your",

  "For completing missions you will get gold.",

  "Tap your avatar to open character menu",

  "Here you can see your statistics and try to make a baby.",

  "Here you can see your statistics and try to make a baby.",

  "To make companions you must reach 5th level. To make babies you must reach 10th level.",

  "In order to make companion or baby you need to find another Megaladon and hit appropriate button.",

  "Here you can also upgrade your Megaladon. Earn gold and spend it for upgrades wisely.",

  "Good luck hunting!"
    };

    private List<TutorialStep> steps;

    /// <summary>
    /// One screen of the tutorial. arrow_value packs the anchored position in x and y and the z
    /// rotation in z.
    /// </summary>
    private class TutorialStep
    {
        public RectTransform refered_object;
        public GameObject icons_parent;

        public bool show_stick;

        public string message = string.Empty;
        public Vector2 popup_position;

        public Vector3 arrow_value = new Vector3();
        public bool show_arrow = true;

        public Vector2 ArrowPosition
        {
            get
            {
                return new Vector2(arrow_value.x, arrow_value.y);
            }
        }

        public Vector3 ArrowRotation
        {
            get
            {
                return new Vector3(0, 0, arrow_value.z);
            }
        }
    }

    /// <summary>
    /// Rebuilt on every Show and gives 14 steps; only two of them highlight a real element
    /// (whale_menu and upgrages).
    /// </summary>
    private void InitSteps()
    {
        steps = new List<TutorialStep>();

        steps.Add(new TutorialStep
        {
            message = messages[0],
            show_arrow = false,
        });

        steps.Add(new TutorialStep
        {
            show_stick = true,

            message = messages[1],
            arrow_value = arrow_values[1],
            popup_position = popup_positions[0]

        });

        steps.Add(new TutorialStep
        {
            message = messages[2],
            arrow_value = arrow_values[2],
            popup_position = popup_positions[0]
        });

        steps.Add(new TutorialStep
        {
            message = messages[4],
            arrow_value = arrow_values[4],
            popup_position = popup_positions[0]
        });

        steps.Add(new TutorialStep
        {
            message = messages[5],
            arrow_value = arrow_values[6],
            popup_position = popup_positions[0]
        });

        steps.Add(new TutorialStep
        {
            message = messages[6],
            arrow_value = arrow_values[6],
            popup_position = popup_positions[0]
        });

        steps.Add(new TutorialStep
        {
            message = messages[7],
            arrow_value = arrow_values[7],
            popup_position = popup_positions[0]
        });

        steps.Add(new TutorialStep
        {
            message = messages[8],
            arrow_value = arrow_values[8],
            popup_position = popup_positions[0]
        });

        steps.Add(new TutorialStep
        {
            message = messages[9],
            show_arrow = false,
			popup_position = popup_positions[1]
        });

        steps.Add(new TutorialStep
        {
			message = messages[11],
			arrow_value = arrow_values[11],
			refered_object = whale_menu,
			popup_position = popup_positions[1]
        });

        steps.Add(new TutorialStep
        {
			message = messages[12],
			arrow_value = arrow_values[12],
			popup_position = popup_positions[1]
        });

        steps.Add(new TutorialStep
        {
			message = messages[14],
			show_arrow = false,
			popup_position = popup_positions[1]
        });

        steps.Add(new TutorialStep
        {
			message = messages[15],
			arrow_value = arrow_values[15],
			refered_object = upgrages,
			popup_position = popup_positions[1]
        });

        steps.Add(new TutorialStep
        {
			message = messages[16],
			show_arrow = false,
			popup_position = popup_positions[1],
			show_stick = true
        });
    }

    public void Show()
    {
        Debug.Log("tutor");
        InitSteps();
        Debug.Log("tutor2");
        gameObject.SetActive(true);
        Debug.Log("tutor3");
        MainConroller.Instance.Pause();
        MainConroller.Instance.MCR.ShowStick(true);

        ShowStep();
    }

    /// <summary>
    /// Closes before incrementing because ClosePreviousStep reads steps[step]. Moving past the last
    /// step saves completion, hides the tutorial and window, and resumes play.
    /// </summary>
    public void OnClick()
    {
        ClosePreviousStep();

        step++;

        if (step == steps.Count)
        {
            StaticData.TutorialCompleted = true;
            StaticData.Save();
            gameObject.SetActive(false);
            window.gameObject.SetActive(false);
            MainConroller.Instance.Play(true);
            return;
        }

        ShowStep();
    }

    int step = 0;
    // Set when a highlighted button advanced the step, so Update does not take that same release
    // again.
    bool button_clicked;

    /// <summary>
    /// The borrowed element's parent and order, kept so it goes back to the same place in its
    /// hierarchy.
    /// </summary>
    Transform previous_parent;
    int previous_sibling_index;

    /// <summary>
    /// A release anywhere advances the step unless a real button is taking over the click or took
    /// this same release.
    /// </summary>
    void Update()
    {
        if (Input.GetMouseButtonUp(0) && clicker.enabled && !button_clicked)
        {
            OnClick();
        }
        // Cleared every frame, so the flag only blocks the release seen in this Update.
        button_clicked = false;
    }

    void ShowStep()
    {
        TutorialStep t_step = steps[step];

        message.text = t_step.message;
        popup.anchoredPosition = t_step.popup_position;

        arrow.gameObject.SetActive(t_step.show_arrow);

        if (t_step.show_arrow)
        {
            arrow.anchoredPosition = t_step.ArrowPosition;
            arrow.eulerAngles = t_step.ArrowRotation;
        }

        MainConroller.Instance.MCR.ShowStick(t_step.show_stick);

        if (t_step.icons_parent != null)
        {
            t_step.icons_parent.SetActive(true);
        }

        // The element's own Button advances the step, and disabling the full-screen clicker keeps
        // other releases from doing so. The element must have a Button component.
        if (t_step.refered_object != null)
        {
            previous_parent = t_step.refered_object.parent;
            previous_sibling_index = t_step.refered_object.GetSiblingIndex();

            t_step.refered_object.SetParent(transform);
            Button b = t_step.refered_object.GetComponent<Button>();
            b.onClick.AddListener(OnClick);
            clicker.enabled = false;
        }
    }

    void ClosePreviousStep()
    {
        TutorialStep t_step = steps[step];

        if (t_step.icons_parent != null)
        {
            t_step.icons_parent.SetActive(false);
        }

        // Undoes ShowStep: the element returns to its old parent and sibling index, loses the
        // listener and hands clicks back to the clicker.
        if (t_step.refered_object != null)
        {
            t_step.refered_object.SetParent(previous_parent);
            t_step.refered_object.SetSiblingIndex(previous_sibling_index);

            Button b = t_step.refered_object.GetComponent<Button>();
            b.onClick.RemoveListener(OnClick);
            clicker.enabled = true;
            button_clicked = true;
        }
    }
}
