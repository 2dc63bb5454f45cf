/*
 * Plain class with three private string fields, each null until assigned.
 */
using UnityEngine;

public class UserData
{

    private string nickName;
    private string picture;
    private string openid;

}
