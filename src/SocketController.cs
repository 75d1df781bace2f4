/*
 * Lets an external program drive the game over a local TCP connection when socketEnabled is set.
 * Start hides the UI, checks a remote flag, then listens on localhost and waits for a single
 * client. The receiveData coroutine polls each frame for newline-terminated JSON requests.
 * GO_TO_LEVEL loads a level and replies with its geometry and initial state. SET_CURSOR_POINT
 * starts the simulation on its first call after a level load and otherwise moves the potential,
 * then replies with time, atom position, energy and fidelity.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.IO;
using UnityEngine;

public class SocketController : MonoBehaviour
{
  /// <summary>
  /// Reset to false by each GO_TO_LEVEL. The next SET_CURSOR_POINT uses it to start the frame
  /// instead of moving the potential.
  /// </summary>
  private bool levelStarted = false;
  
  private RequestFromSocket requestFromSocket = new RequestFromSocket();
  private ResponseFromUnityInitially responseFromUnityInitially = new ResponseFromUnityInitially();
  private ResponseFromUnity responseFromUnity = new ResponseFromUnity();

  public bool socketEnabled = false;
  TcpListener server;
  IPAddress host = IPAddress.Parse("127.0.0.1");
  int port = 30000;

  NetworkStream theStream;
  StreamWriter theWriter;
  StreamReader theReader;
  String receivedData = String.Empty;

  int stopped = 0;

  TcpClient client;

  void Start()
  {
    if(socketEnabled)
    {
      GameObject uiCanvas = GameObject.FindGameObjectWithTag("UICanvas"); 
      // The canvas stays active but is shifted 10000 units up, out of view.
      uiCanvas.transform.Translate(new Vector3(0, 10000, 0));

      GameObject dragger = GameObject.FindGameObjectWithTag("Dragger"); 
      dragger.SetActive(false);

      var url = "https://license.labsite.example/quantum-moves-tcp.html";
      var www = new WWW(url);
	    // Spins on the main thread until the download completes, so Start does not return before
	    // then.
	    while (!www.isDone){ }

      // Any response other than the exact text "true" calls Application.Quit, which is ignored in
      // the editor. Execution continues below either way.
      if (www.text == "true") {
		Debug.Log("it is true");
	  } else {
		Debug.Log("it is false");
		Application.Quit();
	  }

      Debug.Log(www.text);

      Debug.Log("Starting the server... ");
      server = new TcpListener(host, port);
      server.Start();
      Debug.Log("Server started!");
      Debug.Log("Waiting for a client to connect... ");
      // AcceptTcpClient blocks, so the game waits here until a client connects. Only one client is
      // ever accepted.
      client = server.AcceptTcpClient();
      Debug.Log("Client connected!");
      Debug.Log("Start recieving data..");
      theStream = client.GetStream();
      theWriter = new StreamWriter(theStream);
      theReader = new StreamReader(theStream);
      StartCoroutine("receiveData");
    }
    else
    {
      GameObject inGameLogo = GameObject.FindGameObjectWithTag("InGameLogo");
      inGameLogo.SetActive(false);
    }
  }

  // Update is called once per frame
  void Update () {
  }

  void OnDestroy()
  {
    if (client != null) client.Close();
    if (server != null) server.Stop();
  }

  /// <summary>
  /// Reads at most one line per frame, so several queued requests are handled one per frame.
  /// </summary>
  IEnumerator receiveData()
  {   
    while (true)
    {
      receivedData = readSocket();
      if (receivedData.Length > 0) {
        Debug.Log(receivedData);
        // Missing fields keep their initializer values, so absent x and y arrive as 0. Malformed
        // JSON throws and ends this coroutine.
        requestFromSocket = JsonUtility.FromJson<RequestFromSocket>(receivedData);
        parseServerData();
      }
      yield return null;
    }
  }

  void parseServerData()
  {
    // Unknown or null types match no case and get no reply.
    switch (requestFromSocket.type)
    {
      case "GO_TO_LEVEL":
        LevelConfig[] levels = QuantumMoves.LevelManager.GetLevels();
        // Levels are 1-based on the wire: level 1 maps to index 0. Out-of-range requests are
        // logged and get no reply.
        if (levels == null || requestFromSocket.level < 1 || requestFromSocket.level > levels.Length) {
          Debug.Log("Requested level is out of range: " + requestFromSocket.level);
          break;
        }

        levelStarted = false;

        LevelConfig levelConfig = levels[requestFromSocket.level - 1];

        QuantumMoves.LevelManager.StartLevel(levelConfig, 0);
        QuantumMoves.InGameMenu.PlayAgain();
        QuantumMoves.Frame.gameObject.SetActive(true);
        QuantumMoves.MainMenu.ActivateMenu(null);

        Vector2 currentPoint = QuantumMoves.Frame.qFrame.getStartPoint(QFrame.Potential.measurement);

        responseFromUnityInitially = new ResponseFromUnityInitially();
        responseFromUnityInitially.type = "ENTERED_LEVEL";
        responseFromUnityInitially.level = requestFromSocket.level;
        responseFromUnityInitially.targetAreaStart = QuantumMoves.Frame.qFrame.getTargetArea(QFrame.Potential.measurement).min.x;
        responseFromUnityInitially.targetAreaStop = QuantumMoves.Frame.qFrame.getTargetArea(QFrame.Potential.measurement).max.x;
        responseFromUnityInitially.expectedAtomPosition = QuantumMoves.Frame.qFrame.getXMean();
        responseFromUnityInitially.expectedAtomEnergy = QuantumMoves.Frame.qFrame.getEnergyMean();
        responseFromUnityInitially.xMin = QuantumMoves.Frame.qFrame.getAxis(QFrame.Potential.measurement).xPhysMin;
        responseFromUnityInitially.xMax = QuantumMoves.Frame.qFrame.getAxis(QFrame.Potential.measurement).xPhysMax;
        responseFromUnityInitially.yMin = QuantumMoves.Frame.qFrame.getAxis(QFrame.Potential.measurement).yPhysMin;
        responseFromUnityInitially.yMax = QuantumMoves.Frame.qFrame.getAxis(QFrame.Potential.measurement).yPhysMax;
        // A positive axis maximum is reported as 0, so yMax never exceeds 0.
        if (responseFromUnityInitially.yMax > 0) {
          responseFromUnityInitially.yMax = 0;
        }
        responseFromUnityInitially.fidelity = QuantumMoves.Frame.qFrame.fidelity();
        responseFromUnityInitially.x = currentPoint.x;
        responseFromUnityInitially.y = currentPoint.y;
        writeSocketInitially(responseFromUnityInitially);
        break;
      case "SET_CURSOR_POINT":

        Vector2 point = new Vector2((float)requestFromSocket.x, (float)requestFromSocket.y);
        // The first point after entering a level only starts the frame and resets the main loop;
        // its coordinates are not applied. Later points update the potential.
        if (!levelStarted) {
          levelStarted = true;
          QuantumMoves.Frame.qFrame.start();
          QuantumMoves.MainLoop.ResetLevel();
        }
        else {
          QuantumMoves.Frame.qFrame.updatePotential(point.x, point.y, QFrame.Potential.measurement);
        }
        
        QuantumMoves.MainLoop.SocketUpdate();

        responseFromUnity = new ResponseFromUnity();
        responseFromUnity.type = "MOVED_CURSOR_TO_POINT";
        responseFromUnity.simulatedTime = QuantumMoves.Frame.qFrame.getPhysicsTime();
        responseFromUnity.expectedAtomPosition = QuantumMoves.Frame.qFrame.getXMean();
        responseFromUnity.expectedAtomEnergy = QuantumMoves.Frame.qFrame.getEnergyMean();
        responseFromUnity.fidelity = QuantumMoves.Frame.qFrame.fidelity();
        writeSocketContinuously(responseFromUnity);
        break;
    }
  }

  void writeSocketInitially(ResponseFromUnityInitially responseObject)
  {
    // Each reply is one JSON object ending in CRLF, flushed right away so the client gets it
    // without waiting for the buffer to fill.
    theWriter.Write(JsonUtility.ToJson(responseObject) + "\r\n");
    theWriter.Flush();
  }

  void writeSocketContinuously(ResponseFromUnity responseObject)
  {
    theWriter.Write(JsonUtility.ToJson(responseObject) + "\r\n");
    theWriter.Flush();
  }

  String readSocket()
  {
    // ReadLine blocks, so it is called only once bytes have arrived. Otherwise an empty string
    // tells the caller there is nothing to handle.
    if (theStream.DataAvailable)
    {
      String message;
      return message = theReader.ReadLine();
    }
    return String.Empty;
  }

}

[Serializable]
class RequestFromSocket
{
  public String type;
  public int level;
  public double x = 0;
  public double y = 0;
}

[Serializable]
class ResponseFromUnity
{
  public String type;
  public double simulatedTime;
  public double expectedAtomPosition;
  public double expectedAtomEnergy;
  public double fidelity;
}

/// <summary>
/// Reply to GO_TO_LEVEL that adds level geometry and the start point to the per-step fields.
/// simulatedTime is left at 0.
/// </summary>
[Serializable]
class ResponseFromUnityInitially : ResponseFromUnity
{
  public int level;
  public double targetAreaStart;
  public double targetAreaStop;
  public double x = 0;
  public double xMin;
  public double xMax;
  public double y = 0;
  public double yMin;
  public double yMax = 0;
}
