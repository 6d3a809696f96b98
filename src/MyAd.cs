/*
 * Holds one promoted game: image and download links, its name, a promo text, and a sprite that the
 * constructor leaves unset.
 */
using UnityEngine;

public class MyAd
{
    public string linkimage;
    public string linkdownload;
    public string namegame;
    public string promotext;
    public Sprite spmyad;

    public MyAd(string linkimage, string linkdownload, string namegame, string promotext)
    {
        this.linkimage = linkimage;
        this.linkdownload = linkdownload;
        this.namegame = namegame;
        this.promotext = promotext;
    }
}
