/*
 * Turns playback actions into text commands on UdpClient's socket. The public senders do nothing
 * until IsSend is set, which happens once the box answers the handshake. The coroutine senders
 * wait 0.5 s and do not check IsSend. VideoClose ends the session.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VideoControl : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so the last VideoControl created is the one SendUV uses.
	/// </summary>
	public static VideoControl ActiveController;
    private void Awake()
    {
        ActiveController = this;
    }

    public void VideoChoice(string URL)
    {
		if (!UdpClient.IsSend)
			return;
		UdpClient.instance.SocketSend("ChoiceVideo_PO1530498564847_"+ URL);
        
    }

	public void ImageChoice(string URL)
    {
		if (!UdpClient.IsSend)
			return;
		UdpClient.instance.SocketSend("ChoiceImage_PO1530498564847_"+ URL);
    }

    IEnumerator StartImage(string URL)
    {
        yield return new WaitForSeconds(0.5f);
        UdpClient.instance.SocketSend("StartImage_PO1530498564847_" + URL);

    }

    IEnumerator StartVideo(string URL)
    {
        yield return new WaitForSeconds(0.5f);
        UdpClient.instance.SocketSend("StartVideo_PO1530498564847_" + URL);

    }

    IEnumerator Stop()
    {
        yield return new WaitForSeconds(0.5f);
        UdpClient.instance.SocketSend("Stop");

    }

    public void VideoPlay()
    {
		if (!UdpClient.IsSend)
			return;
		UdpClient.instance.SocketSend("Play");
    }

    public void VideoPause()
    {
		if (!UdpClient.IsSend)
			return;
		UdpClient.instance.SocketSend("Pause");
    }

    public void VideoSeek(float TimeMs)
    {
		if (!UdpClient.IsSend)
			return;
		// The float is written as text, so 12000 gives "Seek_12000".
		UdpClient.instance.SocketSend("Seek_" + TimeMs);
    }

    public void VideoCurrentVolume(float percentum)
    {
		if (!UdpClient.IsSend)
			return;
		// A 0 to 1 fraction becomes a percentage: 0.35 is sent as "Volume_35".
		percentum *= 100;
        UdpClient.instance.SocketSend("Volume_" + percentum);
    }

    public void VideoIsAtive(bool IsAtive =true)
    {
		if (!UdpClient.IsSend)
			return;
		if (IsAtive)
            UdpClient.instance.SocketSend("OpenVolume");
        else
            UdpClient.instance.SocketSend("OffVolume");
    }

    public void VideoCurrentPoint(string str)
    {
		if (!UdpClient.IsSend)
			return;
        UdpClient.instance.SocketSend("Point_" + str);
    }
    
    public void VideoClose()
    {
        if (UdpClient.IsSend)
        {
            // IsSend is cleared first, so SendUV and the other senders stop at once. The socket is
            // closed and the object hidden even when the session never went live.
            UdpClient.IsSend = false;
            UdpClient.instance.SocketSend("Close");
        }
        UdpClient.instance.SocketQuit();
        UdpClient.instance.gameObject.SetActive(false);
    }

    





}
