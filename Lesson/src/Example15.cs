/*
 * Opens time and date pickers preset to random values and tinted with a random color, then shows
 * the chosen value in a toast.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using MaterialUI;

public class Example15 : MonoBehaviour
{
    public void OnTimePickerButtonClicked()
    {
        var minDate = DateTime.MinValue;
        // Only the time of day is used, so DateTime.MinValue plus 0–23 random hours and 0–59
        // random minutes seeds the picker.
        DialogManager.ShowTimePicker(minDate.AddHours(UnityEngine.Random.Range(0, 24)).AddMinutes(UnityEngine.Random.Range(0, 60)), delegate (DateTime time)
        {
            ToastManager.Show(time.ToShortTimeString());
        }, MaterialColor.Random500());
    }

    public void OnDatePickerButtonClicked()
    {
        DialogManager.ShowDatePicker(UnityEngine.Random.Range(1980, 2050), UnityEngine.Random.Range(1, 12), UnityEngine.Random.Range(1, 30), delegate (DateTime date)
        {
            ToastManager.Show(date.ToString("dd MMM, yyyy"));
        }, MaterialColor.Random500());
    }
}
