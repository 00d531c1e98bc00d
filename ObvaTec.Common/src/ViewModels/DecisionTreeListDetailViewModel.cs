/*
 * Shows the detail text for one topic, chosen by its display name. Two lists aligned by position
 * hold the data: _causeList has 15 topic names and _causeDetailList has the 15 matching texts, so
 * entry i of one belongs to entry i of the other. Init searches the names for the incoming string
 * and uses the position it finds to pick the text. It assigns that text to Item, whose setter
 * notifies the bound view. GoBackCommand closes the view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Saml;

namespace ObvaTec.Common.ViewModels
{
	public class DecisionTreeListDetailViewModel : BaseViewModel
	{
		/// <summary>
		/// Backing field for Item. It holds the selected detail text and stays null until Init
		/// assigns it.
		/// </summary>
		private string _detailedString;

		MvxCommand _goBackCommand;

		/// <summary>
		/// Lookup keys for Init. Each entry must match exactly the names DecisionTreeListViewModel
		/// passes as strItem. Its position must also equal the position of its text in
		/// _causeDetailList, so reordering or inserting in only one list shows the wrong text for a
		/// topic.
		/// </summary>
		List<string> _causeList = new List<string> () {
			"Alkohol - vær opmærksom på",
			"Alkohol - hjælp at hente",
			"Blodsukkertal",
			"Fødder - fodsår",
			"Fødder - daglig hygiejne",
			"Kontrol af sygdommen",
			"Kost – gode råd",
			"Kost – hjælp at hente",
			"Motion – gode råd",
			"Motion – hjælp at hente",
			"Risikofaktorer",
			"Risikogrupper",
			"Rygning – vær opmærksom på",
			"Rygning – hjælp at hente",
			"Symptomer på type 2-diabetes"
		};

		/// <summary>
		/// Detail texts aligned by index with _causeList, so entry 2 here belongs to the third
		/// name. Each text is already formatted for direct display: bullet lines start with a dash
		/// and a tab and end with a newline, and blank lines separate sections. Adding a topic
		/// means adding its name and text at the same position here, in _causeList, and in the list
		/// view model's _causeList.
		/// </summary>
		List<string> _causeDetailList = new List<string>() {
			"-\tSymptomer på lavt blodsukker og på beruselse kan forveksles. Der er derfor ekstra god grund til at være opmærksom på blodsukkertallene i forbindelse med alkohol. \n-\tMange ældre får medicin, som ikke må blandes med alkohol. \n-\tHvis du møder en borger, som du har svært ved at komme i kontakt med, kan det skyldes en blanding af alkohol og medicin. \n",

			"-\tMisbrugs- og forebyggelseskonsulent hos Center for Sundhedsfremme kan kontaktes på tlf.: 70 00 00 01 eller mobil: 20 00 00 02. \n-\tAlkoholbehandlingen i Sydvestjylland, Skolebakken 137 i Esbjerg. Alle kan kontakte alkoholbehandlingen, behandlingen er gratis og kræver ikke henvisning. Ring på tlf.: 76 16 64 64.\n-\tAnonym og gratis støttende telefonsamtale hos hope.dk/linjen, som kan kontaktes på tlf.: 80 33 06 10. \n",

			"Blodsukkeret er lavest før spisning og højest 1½ - 2 timer efter spisning.\n\nBlodsukker hos toiabetikere\n-\tFastende: 4 - 7 mmol/L.\n-\tIkke fastende: Ikke over 10 mmol/L.\n\nBlodsukker hos ikke diabetikere\n-\tBlodsukker svinger normalt mellem 4 og 7 mmol døgnet igennem. \n-\tHvis blodsukkeret er mellem 8 - 11mmol /L er der risiko for diabetes (også selvom personen lige har spist).\n-\tHvis blodsukkeret er over 11mmol/L, har personen type 2-diabetes. \n",

			" Vær opmærksom på\n-\tSmå sår\n-\tRevner i huden og mellem tæerne\n-\tBetændelse\n-\tRødme af huden\n-\tVabler\n-\tBlodsamling under hud eller negle\n-\tHævelser\n-\tTørhed\n-\tSvamp\n-\tHård hud\n-\tLigtorne\n-\tNedgroede negle\n-\tKnyster og hammertæer\n",

			"-\tVask fødderne kortvarigt under bruseren og med en mild sæbe. \n-\tFødderne skal tørres grundigt - også mellem tæerne. \n-\tBrug dagligt fugtighedscreme for at holde huden blød og smidig - dog ikke mellem tæerne.\n-\tUndgå fodbade.\n",

			"-\tAlle diabetikere har ret til kontrol ved egen læge eller diabetesambulatoriet hver 3. måned og udvidet kontrol én gang årligt.\n-\tKontrol ved øjenlæge én gang om året (kræver ikke henvisning).\n-\tKontrol ved fodterapeut én gang årligt (kræver henvisning fra egen læge).\n-\tDet er vigtigt, at borgerne kommer af sted til deres kontroller – hjælp dem med at huske det og få bestilt tid.\n-\tGennem Diabetesforeningen kan man få et balancekort, som borgeren kan tage med til kontrolundersøgelser. Det gør det muligt at holde styr på tallene for blodsukker, blodtryk osv. \n",

			"-\tDet er vigtigt, at råd og vejledning om kost følges (f.eks. en kostplan).\n-\tFuldkornsmærket og nøglehulsmærket kan være gode retningslinjer.\n-\tGennem Diabetesforeningen kan man bestille et indkøbskort. Kortet hjælper til at foretage sunde valg, når man køber ind. \n-\tNår man har diabetes, skal man ikke kun være opmærksom på, hvad man spiser, men også hvor meget man spiser. \n",

			"-\tKontakt gerne Diabetesforeningen hvis du eller en borger har spørgsmål om diabetes og kost. Diabetesforeningen kan kontaktes på tlf. 66 12 90 06.\n-\tDiætist på sygehuset – henvisning gennem egen læge.\n-\tBorgeren skal kontakte egen læge og få en henvisning til en livsstilssamtale med en diætist på Center for Sundhedsfremme. \n",

			"-\tAlle aktiviteter i hverdagen tæller, også rengøring og havearbejde. Det vigtigste er, at man får pulsen op og bliver forpustet.\n-\tLidt motion er bedre end ingenting.\n-\tOvervej om fysisk aktivitet kan tænkes ind i hverdagen. Kan borgeren f.eks. tage trappen i stedet for elevatoren.\n",

			"-\tBorgeren skal kontakte egen læge og få en henvisning til en livsstilssamtale med en sundhedsfaglig person på Center for Sundhedsfremme. \n-\tKontakt Frivillighuset i Nordby på 70 00 00 03 for at finde en motionsven, som kan hjælpe til med at komme i gang med mere motion.\n",

			"-\tEr overvægtig\n-\tEr æbleformet - fedtet sidder på maven\n-\tEr inaktiv\n-\tEr ryger\n-\tHar forhøjet blodsukker\n-\tHar forhøjet blodtryk\n-\tHar forhøjet kolesterol\n",

			"-\tÆldre mennesker\n-\tPersoner der er i familie med en diabetiker.\n-\tPersoner der er kendt med hjertekarsygdom.\n-\tPersoner der tidligere har haft diabetes under graviditet.\n-\tPersoner der tidligere har haft diabetes udløst af medicin eksempelvis Prednisolon. \n-\tPersoner med anden etnisk baggrund end dansk.\n",

			"Rygning øger risikoen for blodpropper i hjerte og hjerne. Det gør diabetes også. Rygning er altså ekstra skadeligt for diabetikere. Rygestop anbefales derfor altid, hvis man har diabetes.",

			"-\tCenter for Sundhedsfremme afholder gratis rygestopkurser. Kontakt Center for Sundhedsfremme på 70 00 00 00 for mere information.\n-\tDer findes rygestop materiale på mange forskellige sprog. Kontakt Center for Sundhedsfremme på 70 00 00 00 for mere information.\n-\tSpørg på Apoteket, de kan rådgive omkring rygestop og rygestop produkter.\n-\tDet er også muligt at tage et digitalt rygestopkursus gratis enten via rygestopprogrammet på www.ekvit.dk eller via et kursus over nettet afholdt af Center for Sundhedsfremme. Kontakt Center for Sundhedsfremme på 70 00 00 00 for mere information.\n-\tHos StopLinien 8031 3131 kan man få gratis hjælp til at blive røgfri.\n",

			"-\tTræthed\n-\tVægttab\n-\tSår der ikke heler\n-\tHudproblemer som kløe og rødme, specielt ved kønsorganer\n-\tGentagne blærebetændelser med hyppig vandladning \n-\tUdtalt tørst (gælder primært yngre personer) \n-\tDårligt syn \n-\tSnurren i hænder og fødder (følelsen af at gå på vat)\n-\tHjertekarsygdom\n-\tLæg kramper\n-\tSvimmelhed\n"
		};


		public DecisionTreeListDetailViewModel (IMvxReachability reachability, 
			ICareSamlLoginFactory careSamlLoginFactory, 
			IAppSettings appSettings) : base(reachability, careSamlLoginFactory, appSettings)
		{

		}

		/// <summary>
		/// MvvmCross calls this with the strItem value that DecisionTreeListViewModel.DoSelectItem
		/// passes through ShowViewModel.
		/// </summary>
		public void Init(string strItem)
		{
			int nFound = 0;
			int nIndex = 0;
			int nCount = 0;

			// load item list
			nCount = _causeList.Count;
			// A linear scan over the names. The break stops at the first match, so if a name
			// appeared twice, the earlier position would win.
			for (nIndex = 0; nIndex < nCount; nIndex++)
			{
				// String.CompareTo returns 0 for names that compare equal under current-culture
				// rules. For example, "Blodsukkertal" matches at index 2, which selects the third
				// detail text.
				if(strItem.CompareTo(_causeList[nIndex]) == 0)
				{
					nFound = nIndex;
					break;
				}
			}

			// Keeps the index inside _causeDetailList in case that list is shorter than
			// _causeList. With both lists at 15 entries, every index from 0 to 14 passes.
			if ((nFound < _causeDetailList.Count) && (nFound >= 0))
			{
				// Assigns through the Item setter rather than the field, so the change
				// notification reaches the bound view.
				Item = _causeDetailList[nFound];
			}
		}

		public string Item
		{
			get {
				return _detailedString;
			}

			// Notifies bindings on every assignment, including the one from Init.
			set {
				_detailedString = value;
				RaisePropertyChanged (() => Item);
			}
		}

		public ICommand GoBackCommand
		{
			get
			{
				// Created on first access and reused afterwards, so bindings always get the same
				// command.
				_goBackCommand = _goBackCommand ?? new MvxCommand(GoToBackCommand);
				return _goBackCommand;
			}
		}

		/// <summary>
		/// Closes this view model through the base class's Close.
		/// </summary>
		private void GoToBackCommand()
		{
			Close(this);
		}
	}
}
