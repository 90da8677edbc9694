/*
 * Tests for the Helper.UI form components, built with the Inspector.UI helper and driven through
 * Host. MultipleChoice and TextField items gate a ConfirmValueButton. InputValidation fields and
 * plain InputFields gate an InputValidationButton, with show and hide events recorded in order.
 * EditableText replaces parts of a MultilangText's text and starts again from the translated text.
 */
using System.Collections.Generic;
using Helper.UI;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Inspector;

// J31: form input as a player fills it in.
public class FormTests
{
    public FormTests() { Host.Reset(); }

    /// <summary>
    /// Gives the field an Image and a child Text set as its textComponent. The parent can be an
    /// object or a component.
    /// </summary>
    static InputField Field(string name, Object parent)
    {
        var field = UI(name, parent, typeof(Image), typeof(InputField)).GetComponent<InputField>();
        field.textComponent = UI("Text", field, typeof(Text)).GetComponent<Text>();
        return field;
    }

    [Fact]
    public void TheConfirmButtonWaitsForEveryItemOfTheFormToHaveAValue()
    {
        MultipleChoice age = null;
        TextField name = null;
        Button confirm = null;
        Host.Build(() =>
        {
            var form = UI("Form");
            age = UI("Age", form, typeof(MultipleChoice)).GetComponent<MultipleChoice>();
            // Index 1 is "Adult" among Child, Adult, Elder. After one step the selected button is
            // expected to be non-interactable.
            age.defaultButton = 1;
            foreach (string choice in new[] { "Child", "Adult", "Elder" }) UI(choice, age, typeof(Image), typeof(Button));
            name = UI("Name", form, typeof(TextField)).GetComponent<TextField>();
            Field("Input", name);
            confirm = UI("Confirm", form, typeof(Image), typeof(Button)).GetComponent<Button>();
            confirm.gameObject.AddComponent<ConfirmValueButton>().items = new Helper.UI.Item[] { age, name };
        });
        Host.Step();
        Assert.Equal(1, age.value);
        Assert.False(age.transform.Find("Adult").GetComponent<Button>().interactable);
        Assert.False(confirm.interactable);

        // The value and the confirm button are expected to update as soon as the text is set,
        // without a step.
        name.GetComponentInChildren<InputField>().text = "Ada";
        Assert.Equal("Ada", name.value);
        Assert.True(confirm.interactable);
        Host.Click(age.transform.Find("Elder").gameObject);
        Assert.Equal(2, age.value);
        Assert.True(age.transform.Find("Adult").GetComponent<Button>().interactable);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AValidatedFieldShowsItsErrorAfterAPauseOrOnLeavingAndBlocksTheButton()
    {
        InputValidation mail = null;
        InputField nickname = null;
        Button send = null;
        var messages = new List<string>();
        Host.Build(() =>
        {
            var form = UI("Form");
            mail = UI("Mail", form, typeof(InputValidation)).GetComponent<InputValidation>();
            // Matches exactly one @ with at least one character on each side.
            mail.pattern = "^[^@]+@[^@]+$";
            mail.onShowErrorMessage.AddListener(() => messages.Add("show"));
            mail.onHideErrorMessage.AddListener(() => messages.Add("hide"));
            Field("Input", mail);
            nickname = Field("Nickname", form);
            send = UI("Send", form, typeof(Image), typeof(Button)).GetComponent<Button>();
            var validation = send.gameObject.AddComponent<InputValidationButton>();
            validation.inputs = new[] { mail };
            validation.fields = new[] { nickname };
        });
        Host.Step();
        Assert.False(send.interactable);

        // "ada" has no @. After 0.5 s the error flag is set but only a hide has been sent. By 1.1
        // s the show follows, after a second hide.
        mail.inputField.text = "ada";
        Host.Run(0.5f);
        Assert.True(mail.error);
        Assert.Equal(new[] { "hide" }, messages);
        Host.Run(0.6f);
        Assert.Equal(new[] { "hide", "hide", "show" }, messages);

        mail.inputField.text = "ada@home";
        nickname.text = "Ada";
        Host.Step();
        Assert.False(mail.error);
        Assert.True(send.interactable);

        mail.inputField.text = "";
        Host.Step();
        Assert.True(mail.error);
        Assert.False(send.interactable);
        // Leaving the focused field with two @ shows the error at once (hide, then show), and no
        // further messages come in the next 1.2 s.
        mail.inputField.ActivateInputField();
        mail.inputField.text = "ada@home@work";
        messages.Clear();
        mail.inputField.DeactivateInputField();
        Assert.Equal(new[] { "hide", "show" }, messages);
        Host.Run(1.2f);
        Assert.Equal(2, messages.Count);

        mail.inputField.text = "ada@home";
        Host.Step();
        Assert.True(send.interactable);
        // With the mail object inactive, an empty nickname is expected to block the button.
        mail.gameObject.SetActive(false);
        nickname.text = "";
        Host.Step();
        Assert.False(send.interactable);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AnEditableTextReplacesItsPartsAndStartsAgainFromTheTranslatedText()
    {
        EditableText editable = null;
        Host.Build(() =>
        {
            var go = UI("Answer");
            go.AddComponent<MultilangText>().index = 1;
            editable = go.AddComponent<EditableText>();
            // The part's target is the translated text at index 1, so the first update replaces
            // that text.
            editable.parts = new[] { new EditableText.EditablePart { key = "answer", target = Language.GetTextAtIndex(1) } };
        });
        Text text = editable.GetComponent<Text>();
        editable.UpdatePart("answer", "Ada");
        Assert.Equal("Ada", text.text);
        // The second update still works, though "Ada" no longer contains the target, because
        // replacement restarts from the translated text.
        editable.UpdatePart("answer", "Bob");
        Assert.Equal("Bob", text.text);

        // Changing the language brings back the translated text, and updates keep working
        // afterward.
        MultilangText.ChangeLanguage("English");
        Assert.Equal(Language.GetTextAtIndex(1), text.text);
        editable.UpdatePart("answer", "Cy");
        Assert.Equal("Cy", text.text);
        Assert.Empty(Host.Errors);
    }
}
