/*
 * Loads a comma-separated text resource into one flat list of ints and strings, and remembers how
 * many fields a line had.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class TextLoad : MonoBehaviour {
	private TextAsset assetMessage;
	private int wide;

	string StringSplit(string line){
		string ret = string.Empty;

		//改行飛ばし
		string st = line;
		int x;
		do{
			x = st.IndexOf("|");
			if(x==-1){
				ret += st;
			}else{
				ret += st.Substring(0,x) + "\n";
				st = st.Substring(x+1);
			}
		}while(x!=-1);

		return ret;
	}

	public System.Collections.ArrayList Load(string filename){
		System.Collections.ArrayList TextData = new System.Collections.ArrayList();

		//テキスト取り出し
		assetMessage = (TextAsset)Instantiate(Resources.Load("Text/"+filename));
		StringReader reader = new StringReader(assetMessage.text);
		
		string line;
		while(( line = reader.ReadLine( ) ) != null ){
			if(line != string.Empty){
				string[] words = line.Split(',');
				// wide counts every field of the last non-empty line, including ones dropped
				// below, so callers cutting the list by wide need equal-length lines with no /
				// fields.
				wide = words.Length;
				for(int x=0;x<words.Length;x++){
					int i;

					if(int.TryParse(words[x],out i)){
						TextData.Add(int.Parse(words[x]));
					}else{
						// Fields starting with / are dropped; other text has each | turned into a
						// line break, so a|b becomes two lines.
						if(!words[x].StartsWith("/")){
							TextData.Add(StringSplit(words[x]));
						}
					}
				}
			}
		}
		return TextData;
	}

	public int LoadWide(){
		return wide;
	}
}
