/*
 * Sends one fixed test email over SMTP with hard-coded server, sender and recipient settings, and
 * reports the outcome through the message list. execute runs initialize and then executePrivate on
 * the calling thread, while executeSubmit runs a new initialized instance on a thread-pool thread.
 * initialize must come first because it creates the session, recipient and message objects that
 * executePrivate fills in. executePrivate logs in, sends, logs out and ends with cleanup, which
 * exits the application.
 */
using System;

using GeneXus.Reorg;
using GeneXus.Procedure;
using System.Threading;
using GeneXus.Application;
using GeneXus.Data;
using GeneXus.Data.NTier;
using System.Xml.Serialization;
using GeneXus.Utils;
namespace GeneXus.Programs {
	public class aprcpruebaenviocorreofijo : GXProcedure
	{
		/// <summary>
		/// Creates its own context and data stores and marks the instance as main, so cleanup
		/// closes its connections.
		/// </summary>
		public aprcpruebaenviocorreofijo( )
		{
			context = new GxContext( );
			DataStoreUtil.LoadDataStores( context);
			IsMain = true;
			context.SetDefaultTheme("Classic");
		}

		/// <summary>
		/// Runs inside a caller's context; with IsMain false, cleanup leaves that context's
		/// connections open.
		/// </summary>
		public aprcpruebaenviocorreofijo( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public static void Main( )
		{
			new aprcpruebaenviocorreofijo().execute();
		}

		public void release( )
		{
		}

		public void execute( )
		{
			initialize();
			executePrivate();
		}

		public void executeSubmit( )
		{
			aprcpruebaenviocorreofijo objaprcpruebaenviocorreofijo;
			objaprcpruebaenviocorreofijo = new aprcpruebaenviocorreofijo();
			objaprcpruebaenviocorreofijo.context.SetSubmitInitialConfig(context);
			objaprcpruebaenviocorreofijo.initialize();
			// The initialized instance travels as the work item's state and is cast back in
			// executePrivateCatch.
			System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(executePrivateCatch), objaprcpruebaenviocorreofijo);
		}

		void executePrivateCatch( object stateInfo )
		{
			try
			{
				((aprcpruebaenviocorreofijo)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				GXUtil.SaveToEventLog( "Design", e);
				// After the event-log entry the exception is rethrown on the pool thread.
				throw e;
			}
		}

		void executePrivate( )
		{
			AV15SMTPSession.Host = "smtp.gmail.com";
			AV15SMTPSession.Sender.Name = "Nombre Empresa";
			AV15SMTPSession.Sender.Address = "sender@mail.example";
			AV15SMTPSession.Secure = 1;
			AV15SMTPSession.Port = 465;
			AV15SMTPSession.Authentication = 1;
			AV15SMTPSession.UserName = "sender@mail.example";
			AV15SMTPSession.Password = "<SMTP_PASSWORD>";
			AV15SMTPSession.Login();
			AV11ErrCode = AV15SMTPSession.ErrCode;
			// A login error is recorded and reported, but execution still goes on to build and
			// send the message.
			if ( AV11ErrCode != 0 )
			{
				AV12error = true;
				AV13ErrorMsg = AV15SMTPSession.ErrDescription;
				GX_msglist.addItem("Error: "+StringUtil.Trim( AV13ErrorMsg));
			}
			AV9DirTo.Address = "recipient@mail.example";
			AV9DirTo.Name = "recipient@mail.example";
			// Clearing the message and its lists first leaves the single recipient added below as
			// its only content.
			AV10Envio.Clear();
			AV10Envio.Attachments.Clear();
			AV10Envio.To.Clear();
			AV10Envio.To.Add(AV9DirTo);
			AV10Envio.From.Address = "sender@mail.example";
			AV10Envio.From.Name = "Nombre Empresa";
			AV10Envio.Subject = "Asunto Prueba";
			AV10Envio.HTMLText = "HTML Prueba";
			AV15SMTPSession.Send(AV10Envio);
			if ( AV15SMTPSession.ErrCode != 0 )
			{
				AV13ErrorMsg = AV15SMTPSession.ErrDescription;
				AV12error = true;
				GX_msglist.addItem("Error: "+StringUtil.Trim( AV13ErrorMsg));
			}
			else
			{
				// A successful send resets the error fields, so they reflect only the send result.
				AV13ErrorMsg = "";
				AV12error = false;
				GX_msglist.addItem("Mensaje enviado con Exito");
			}
			AV15SMTPSession.Logout();
			cleanup();
		}

		public void cleanup( )
		{
			CloseOpenCursors();
			// Only an instance that created its own context closes the connections.
			if ( IsMain )
			{
				context.CloseConnections();
			}
			exitApplication();
		}

		protected void CloseOpenCursors( )
		{
		}

		public override void initialize( )
		{
			AV15SMTPSession = new GeneXus.Mail.GXSMTPSession(context.GetPhysicalPath());
			AV13ErrorMsg = "";
			AV9DirTo = new GeneXus.Mail.GXMailRecipient();
			AV10Envio = new GeneXus.Mail.GXMailMessage();
			context.Gx_err = 0;
		}

		private short AV11ErrCode ;
		private bool AV12error ;
		private string AV13ErrorMsg ;
		private GeneXus.Mail.GXMailMessage AV10Envio ;
		private GeneXus.Mail.GXMailRecipient AV9DirTo ;
		private GeneXus.Mail.GXSMTPSession AV15SMTPSession ;
	}

}
