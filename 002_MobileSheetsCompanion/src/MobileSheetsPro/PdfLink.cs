/*
 * Models a tappable PDF link area, with three kinds: a page in the same document, a page in
 * another file, and an external URL. Each kind passes itself to the matching OnTapHandler method,
 * so handlers receive the concrete type without checking it.
 */
using System.Diagnostics.CodeAnalysis;

namespace MobileSheetsPro;

public abstract class PdfLink
{
	public NRectF Rect { get; private set; }

	public PdfLink(float left, float top, float right, float bottom)
	{
		this.Rect = new NRectF(left, top, right, bottom);
	}

	/// <summary>
	/// Each subclass calls exactly one handler method and passes itself.
	/// </summary>
	public abstract void OnLinkTapped(OnTapHandler handler);

	public interface OnTapHandler {
		void OnInternalLink(PdfLinkInternal link);
		void OnRemoteLink(PdfLinkRemote link);
		void OnExternalLink(PdfLinkExternal link);
	}
}

public class PdfLinkInternal : PdfLink {

	public int Page { get; private set; }

	public PdfLinkInternal(float left, float top, float right, float bottom, int page)
		: base(left, top, right, bottom)
	{
		this.Page = page;
	}

	public override void OnLinkTapped(OnTapHandler handler) {
		handler.OnInternalLink(this);
	}
}

public class PdfLinkExternal : PdfLink {

	public string? Url { get; private set; }

	public PdfLinkExternal(float left, float top, float right, float bottom, string url)
		: base(left, top, right, bottom)
	{
		this.Url = url;
	}
	
	public override void OnLinkTapped(OnTapHandler handler) {
		handler.OnExternalLink(this);
	}
}

/// <summary>
/// Points to a page in a different file rather than in the current document.
/// </summary>
public class PdfLinkRemote : PdfLink {

	public string? File { get; private set; }
	public int Page { get; private set; }

	public PdfLinkRemote(float left, float top, float right, float bottom, string file, int page)
		: base(left, top, right, bottom)
	{
		this.File = file;
		this.Page = page;
	}
	
	public override void OnLinkTapped(OnTapHandler handler) {
		handler.OnRemoteLink(this);
	}
}
