/*
 * Shows a fake data readout while the player drags. Each frame, Update either starts a new line,
 * when nextLine allows it, or appends dots to the status text. A new line is a random readout of
 * the current quantum frame's values. It is typed into one of the text fields by the WriteConsole
 * coroutine, which holds nextLine false until it finishes. StartDragging, ReadingData and
 * StoppedDragging switch between running, transmitting and idle.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using static QuantumMoves;

public class DataConsole : MonoBehaviour
{
    private int consoleLines = 1;
    private bool idle = true;

    private string idleTextL = @"\";
    private string idleTextR = @"/";
    private string idleTextM = @"-";
    private string[] idleAnimation = { @"\", @"-", @"/", @"|" };

    /// <summary>
    /// Allows a new console line
    /// </summary>
    private bool nextLine = true;
    /// <summary>
    /// Number of groups that are written per frame / writeSpeed, when generating data
    /// </summary>
    public int writeSpeed = 3;

    /// <summary>
    /// Number of textlines that are shown in universe
    /// </summary>
    public int maxLines = 3;

    public GameObject dataConsoleText;

    string idleChar
    {
        get
        {
            if (animationIndex > idleAnimation.Length - 1)
                animationIndex = 0;
            return idleAnimation[animationIndex];
        }
    }

    int animationIndex;

    // Update is called once per frame
    void Update()
    {
        if (nextLine == true)
        {
            GenerateDataConsole();
        }
        else
        {
            // The idle branch grows the status by one dot per frame until it reaches 30
            // characters, then starts over from AWAITING. After ReadingData, the dots trail
            // "TRANSMITTING".
            if (dataStatus.text.Length < 30)
                dataStatus.text += ".";
            else
                dataStatus.text = AWAITING;
        }
    }

    /// <summary>
    /// Allows or prevents a new console line.
    /// </summary>
    /// <param name="run">If set to <c>true</c> will give more data.</param>
    public void RunConsole(bool run)
    {
        nextLine = run;
    }

    bool dragging;

    bool targetAreaReched;

    public void StartDragging()
    {
        dragging = true;
        RunConsole(true);
    }

    public void ReadingData()
    {
        // This also stops a WriteConsole that is still running, so nextLine stays false and no new
        // line starts until StartDragging calls RunConsole(true).
        StopAllCoroutines();
        dataStatus.text = "TRANSMITTING";
    }

    public void StoppedDragging()
    {
        dataStatus.text = AWAITING;
        for (int i = 0; i < textfieldsParentContainer.Length; i++)
        {
            textfieldsParentContainer[i].text = string.Empty;
        }
        dragging = false;
    }

    const string AWAITING = "Awaiting your data";

    string currentDataStatus;

    public Text dataStatus;

    public Text[] textfieldsParentContainer;

    void GenerateDataConsole()
    {
        string dataString = string.Empty;
        // The int overload of Random.Range excludes its upper bound, so i is 0, 1 or 2. The same i
        // picks the target text field, so textfieldsParentContainer needs at least three entries.
        int i = Random.Range(0, 3);

        switch (i)
        {
            case 0:
                {
                    string ampString = QuantumMoves.Frame.qFrame.getCurrentPointPhysics().amp.ToString("0");
                    string xString = QuantumMoves.Frame.qFrame.getCurrentPointPhysics().x.ToString("0");

                    dataString = "amp:" + ampString + ", x:" + xString;   
                    break;
                }
            case 1:
                {
                    // dTime is scaled by 1e9 and rounded to an integer string. Only its leading
                    // digits survive ReduceString, and they are shown after a fixed "0.0000"
                    // prefix.
                    string dtimString = (QuantumMoves.Frame.qFrame.getCurrentPointPhysics().dTime * 1000000000).ToString("0");
                    dataString = "dTime:0.0000" + ReduceString(dtimString);   
                    break;
                }
            case 2:
                {
                    string fidelityString = QuantumMoves.Frame.qFrame.fidelity().ToString("0.0000000");
                    // The first two characters of the formatted fidelity (for example "0.") are
                    // kept unchanged, and only the decimals go through ReduceString.
                    dataString = "fidelity:" + fidelityString.Substring(0, 2) + ReduceString(fidelityString.Substring(2));
                    break;
                }
            case 3: 
                {
                    dataString = "targetArea reached";
                    break;
                }

        }

        UpdateDataConsole(dataString, textfieldsParentContainer[i]);
    }

    void UpdateDataConsole(string dataString, Text consoleText)
    {
        // Turning nextLine off first stops Update from starting another line while this one is
        // still being typed.
        RunConsole(false);
        StartCoroutine(WriteConsole(dataString, consoleText));
    }

    string ReduceString(string target)
    {
        // The scan starts at index 1 and cuts the string three characters past the first character
        // whose numeric value is below 3. For example, "98712345" finds '1' at index 3 and returns
        // "987123". GetNumericValue gives -1 for non-digits, so those also trigger the cut.
        for (int i = 1; i < target.Length; i++)
        {
            double d = System.Char.GetNumericValue(target[i]);
            if (d < 3d)
            {
                target = target.Substring(0, Mathf.Min(i + 3, target.Length));
                break;
            }
        }
        return target;
    }

    /// <summary>
    /// Writes parameters to textelement on top of other contents
    /// </summary>
    IEnumerator WriteConsole(string dataString, Text consoleText)
    {
        int stringLength = dataString.Length;

        string prevText = consoleText.text;

        dataStatus.text = "Collecting data";
        while (stringLength > 0)
        {
            // The text is revealed from its end: Substring(stringLength) shows the last
            // characters, and writeSpeed more appear each frame. With length 10 and writeSpeed 3,
            // the frames show 0, 3, 6 and then 9 characters before the loop exits at -2.
            consoleText.text = prevText + dataString.Substring(stringLength);
            stringLength -= writeSpeed;

            if (dataStatus.text.Length < 30)
                dataStatus.text += ".";
            yield return new WaitForEndOfFrame();
        }

        // The full string and a newline are added after the loop, because the last step can stop
        // short of the whole string.
        prevText = prevText + dataString + "\n";

        // The trailing newline makes the split count one more than the number of lines. When the
        // count exceeds maxLines, the text is cut at the first newline from index 1 on, and the
        // cut keeps that newline. With maxLines 3, "a\nb\nc\n" becomes "\nb\nc\n". Each write
        // removes at most one line.
        if (prevText.Split(new string[] { "\n" }, System.StringSplitOptions.None).Length > maxLines)
            prevText = prevText.Substring(prevText.IndexOf("\n", 1));

        dataStatus.text = "Data collected";

        yield return new WaitForSeconds(0.1f);

        consoleText.text = prevText;
        // If dragging has ended during the write, the fields are cleared and the status goes back
        // to AWAITING instead of continuing.
        if (dragging)
        {
            RunConsole(true);
        }
        else
        {
            StoppedDragging();
        }
    }
}
