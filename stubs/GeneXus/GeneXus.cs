// Stand-in for the runtime the procedure was generated for: only what it uses; mail goes through MailKit.
using System;
using System.Collections.Generic;
using GeneXus.Application;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;

namespace GeneXus.Reorg
{
}

namespace GeneXus.Data.NTier
{
	public static class DataStoreUtil
	{
		public static void LoadDataStores( IGxContext context )
		{
		}
	}
}

namespace GeneXus.Application
{
	public interface IGxContext
	{
		short Gx_err { get; set; }
		void SetDefaultTheme( string theme );
		void SetSubmitInitialConfig( IGxContext context );
		string GetPhysicalPath( );
		void CloseConnections( );
	}

	public class GxContext : IGxContext
	{
		public short Gx_err { get; set; }

		public void SetDefaultTheme( string theme )
		{
		}

		public void SetSubmitInitialConfig( IGxContext context )
		{
		}

		public string GetPhysicalPath( )
		{
			return AppContext.BaseDirectory;
		}

		public void CloseConnections( )
		{
		}
	}
}

namespace GeneXus.Utils
{
	public static class StringUtil
	{
		public static string Trim( string s )
		{
			return s.Trim();
		}
	}

	public static class GXUtil
	{
		public static void SaveToEventLog( string source, Exception e )
		{
			Console.Error.WriteLine( source + ": " + e );
		}
	}

	public class msglist
	{
		public void addItem( string message )
		{
			Console.WriteLine( message );
		}
	}
}

namespace GeneXus.Procedure
{
	public abstract class GXProcedure
	{
		protected IGxContext context;
		protected bool IsMain;
		protected GeneXus.Utils.msglist GX_msglist = new GeneXus.Utils.msglist();

		public abstract void initialize( );

		protected void exitApplication( )
		{
		}
	}
}

namespace GeneXus.Mail
{
	public class GXMailRecipient
	{
		public string Name, Address;
	}

	public class GXMailMessage
	{
		public GXMailRecipient From = new GXMailRecipient();
		public List<GXMailRecipient> To = new List<GXMailRecipient>();
		public List<string> Attachments = new List<string>();
		public string Subject = "";
		public string HTMLText = "";

		public void Clear( )
		{
			From = new GXMailRecipient();
			To.Clear();
			Attachments.Clear();
			Subject = "";
			HTMLText = "";
		}
	}

	public class GXSMTPSession
	{
		public string Host, UserName, Password, ErrDescription;
		public int Port, Secure, Authentication;
		public GXMailRecipient Sender = new GXMailRecipient();
		public short ErrCode;
		SmtpClient client = new SmtpClient { ServerCertificateValidationCallback = ( s, c, h, e ) => true };

		public GXSMTPSession( string path )
		{
		}

		void Run( Action action )
		{
			try
			{
				action();
				ErrCode = 0;
				ErrDescription = "";
			}
			catch ( Exception e )
			{
				ErrCode = 1;
				ErrDescription = e.Message;
			}
		}

		public void Login( )
		{
			Run( ( ) =>
			{
				client.Connect( Host, Port, Secure == 1 ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.None );
				if ( Authentication == 1 )
				{
					client.Authenticate( UserName, Password );
				}
			});
		}

		public void Send( GXMailMessage message )
		{
			Run( ( ) =>
			{
				MimeMessage mime = new MimeMessage();
				mime.Sender = new MailboxAddress( Sender.Name, Sender.Address );
				mime.From.Add( new MailboxAddress( message.From.Name, message.From.Address ) );
				foreach ( GXMailRecipient to in message.To )
				{
					mime.To.Add( new MailboxAddress( to.Name, to.Address ) );
				}
				mime.Subject = message.Subject;
				mime.Body = new TextPart( "html" ) { Text = message.HTMLText };
				client.Send( mime );
			});
		}

		public void Logout( )
		{
			Run( ( ) => client.Disconnect( true ) );
		}
	}
}
