/*
 * Places four 2D text labels on a VTK renderer, one per slot (upper-left, upper-right, lower-left,
 * lower-right), and sizes and positions them from the renderer's pixel size. The renderer must be
 * given first with SetImageRenderer. InitText then builds a text mapper and a text property for
 * each label and adds the four actors. Only after that can the layout methods run, because they
 * set font sizes through those stored properties. Corner mode pins each label inside its corner,
 * while mid mode moves the labels to the middles of the four edges. Text, visibility, colour and
 * line width are set per label or for all four at once.
 */
using System;
using Kitware.VTK;

namespace Melvevan.WS.Renderer
{
  /// <summary>
  /// 视图角落文字对象类型
  /// </summary>
  public class ViewTextActor
  {
    /// <summary>
    /// The four label actors exist from construction, but each gets its text mapper only in
    /// InitProperty, so the text setters and getters depend on InitText having run.
    /// </summary>
    private vtkActor2D upLeftText;
    private vtkActor2D upRightText;
    private vtkActor2D lowLeftText;
    private vtkActor2D lowRightText;
    private vtkRenderer imageRenderer;
    /// <summary>
    /// Kept so the layout methods can change font sizes later; each is the property attached to the
    /// matching label's mapper.
    /// </summary>
    private vtkTextProperty lowLeftProperty;
    public vtkTextProperty lowRightProperty;
    private vtkTextProperty upLeftProperty;
    private vtkTextProperty upRightProperty;
    /// <summary>
    /// Fractions of the renderer's shorter side, used for vertical padding, horizontal padding and
    /// font size; the products are floored and then capped.
    /// </summary>
    private const double constPaddingYScale = 0.02631578947368421;
    private const double constPaddingXScale = 0.039473684210526314;
    private const double constFontSizeScale = 0.04736842105263158;
    /// <summary>
    /// Font family code passed to SetFontFamily so that each property draws with the font file
    /// given to SetFontFile instead of a built-in family.
    /// </summary>
    private const int VTK_FONT_FILE = 4;

    /// <summary>
    /// 构造函数
    /// </summary>
    public ViewTextActor()
    {
      upLeftText = vtkActor2D.New();
      upRightText = vtkActor2D.New();
      lowLeftText = vtkActor2D.New();
      lowRightText = vtkActor2D.New();
    }

    /// <summary>
    /// 设置关联渲染器
    /// </summary>
    /// <param name="ren"></param>
    public void SetImageRenderer(vtkRenderer ren)
    {
      // Only stores the reference; no actor is added until InitText.
      imageRenderer = ren;
    }

    /// <summary>
    /// 初始化文字对象
    /// </summary>
    public void InitText()
    {
      // Mappers and properties must exist before the actors are added and before any layout call,
      // since the layout methods set font sizes on the properties created here.
      InitProperty();
      imageRenderer.AddActor(lowLeftText);
      imageRenderer.AddActor(lowRightText);
      imageRenderer.AddActor(upLeftText);
      imageRenderer.AddActor(upRightText);
    }

    /// <summary>
    /// 设置显示位置-边角
    /// </summary>
    public void SetPosToCorner()
    {
      // GetSize gives the renderer's size in pixels as [width, height].
      int[] frameSize = imageRenderer.GetSize();
      int frameWidth = frameSize[0];
      int frameHeight = frameSize[1];

      // Fixed 15- and 10-pixel insets; the call at the end of this method recomputes these
      // positions from size-based paddings.
      lowLeftText.SetPosition(15, 10);
      lowRightText.SetPosition(frameWidth - 15, 10);
      upLeftText.SetPosition(15, frameHeight - 10);
      upRightText.SetPosition(frameWidth - 15, frameHeight - 10);

      // Mid mode hangs the upper-left text from its bottom; in the corner it hangs from the top.
      ((vtkTextMapper)upLeftText.GetMapper()).GetTextProperty().SetVerticalJustificationToTop();

      CaculateCornerInfoSizePadding();
    }

    /// <summary>
    /// 设置显示位置-边中
    /// </summary>
    public void SetPosToMid()
    {
      int[] frameSize = imageRenderer.GetSize();
      int frameWidth = frameSize[0];
      int frameHeight = frameSize[1];

      // Mid layout: upper-right text goes to the top centre, lower-left to the bottom centre,
      // upper-left to the middle of the left edge and lower-right to the middle of the right edge.
      upRightText.SetPosition(frameWidth / 2, frameHeight - 10);
      lowLeftText.SetPosition(frameWidth / 2, 10);
      upLeftText.SetPosition(10, frameHeight / 2);
      lowRightText.SetPosition(frameWidth - 10, frameHeight / 2);

      ((vtkTextMapper)upLeftText.GetMapper()).GetTextProperty().SetVerticalJustificationToBottom();

      // Recomputes positions and font sizes from the renderer size, replacing the fixed 10-pixel
      // insets above.
      CaculatePosToMid();
    }

    /// <summary>
    /// 设置边角显示模式，边角信息显示大小，边角显示偏移
    /// </summary>
    /// <param name="tempFontSize"></param>
    public void CaculateCornerInfoSizePadding(int tempFontSize = 0)
    {
      int[] frameSize = imageRenderer.GetSize();
      int frameWidth = frameSize[0];
      int frameHeight = frameSize[1];
      // Scaling from the shorter side keeps text size tied to the smaller dimension of a wide or
      // tall window.
      int length = (frameWidth < frameHeight) ? frameWidth : frameHeight;

      //计算文本各个参数
      int fontSize = Convert.ToInt32(Math.Floor(length * constFontSizeScale));
      // Example: a 300×200 renderer gives length 200, so font size floor(9.47) = 9, paddingX
      // floor(7.89) = 7 and paddingY floor(5.26) = 5, none capped; a 1000-pixel shorter side gives
      // 47, 39 and 26, capped below to 15, 15 and 10.
      int paddingX = Convert.ToInt32(Math.Floor(length * constPaddingXScale));
      int paddingY = Convert.ToInt32(Math.Floor(length * constPaddingYScale));

      // The caps stop text growing on large windows; there is no lower bound, so a shorter side
      // under 22 pixels gives font size 0 before tempFontSize is added.
      if (fontSize > 15)
      {
        fontSize = 15;
      }

      if (paddingX > 15)
      {
        paddingX = 15;
      }

      if (paddingY > 10)
      {
        paddingY = 10;
      }

      // Positions are anchor points, and the justification set in InitProperty decides which way
      // the text extends: right-hand labels at frameWidth - paddingX grow leftward, and upper
      // labels at frameHeight - paddingY hang downward.
      lowLeftText.SetPosition(paddingX, paddingY);
      lowRightText.SetPosition(frameWidth - paddingX, paddingY);
      upLeftText.SetPosition(paddingX, frameHeight - paddingY);
      upRightText.SetPosition(frameWidth - paddingX, frameHeight - paddingY);

      // tempFontSize is added after capping, so it can push the size past 15 or, if negative,
      // below the computed value.
      lowLeftProperty.SetFontSize(fontSize + tempFontSize);
      lowRightProperty.SetFontSize(fontSize + tempFontSize);
      upLeftProperty.SetFontSize(fontSize + tempFontSize);
      upRightProperty.SetFontSize(fontSize + tempFontSize);
    }

    /// <summary>
    /// 设置边中显示模式，边中信息显示大小，边中显示偏移
    /// </summary>
    /// <param name="tempFontSize"></param>
    public void CaculatePosToMid(int tempFontSize = 0)
    {
      int[] frameSize = imageRenderer.GetSize();
      int frameWidth = frameSize[0];
      int frameHeight = frameSize[1];
      int length = (frameWidth < frameHeight) ? frameWidth : frameHeight;

      //计算文本各个参数
      int fontSize = Convert.ToInt32(Math.Floor(length * constFontSizeScale));
      int paddingX = Convert.ToInt32(Math.Floor(length * constPaddingXScale));
      int paddingY = Convert.ToInt32(Math.Floor(length * constPaddingYScale));

      if (fontSize > 15)
      {
        fontSize = 15;
      }

      // Mid mode caps horizontal padding at 10 pixels, not the 15 used in corner mode.
      if (paddingX > 10)
      {
        paddingX = 10;
      }

      if (paddingY > 10)
      {
        paddingY = 10;
      }

      // Edge centres use integer halves of the frame, e.g. a 301-pixel width gives x = 150.
      upRightText.SetPosition(frameWidth / 2, frameHeight - paddingY);
      lowLeftText.SetPosition(frameWidth / 2, paddingY);
      upLeftText.SetPosition(paddingX, frameHeight / 2);
      lowRightText.SetPosition(frameWidth - paddingX, frameHeight / 2);

      ((vtkTextMapper)upLeftText.GetMapper()).GetTextProperty().SetVerticalJustificationToBottom();

      lowLeftProperty.SetFontSize(fontSize + tempFontSize);
      lowRightProperty.SetFontSize(fontSize + tempFontSize);
      upLeftProperty.SetFontSize(fontSize + tempFontSize);
      upRightProperty.SetFontSize(fontSize + tempFontSize);
    }

    /// <summary>
    /// 设置左下角文本内容
    /// </summary>
    /// <param name="s"></param>
    public void SetLowLeftText(string s)
    {
      ((vtkTextMapper)lowLeftText.GetMapper()).SetInput(s);
    }

    /// <summary>
    /// 设置右下角文本内容
    /// </summary>
    /// <param name="s"></param>
    public void SetLowRightText(string s)
    {
      ((vtkTextMapper)lowRightText.GetMapper()).SetInput(s);
    }

    /// <summary>
    /// 设置左上角文本内容
    /// </summary>
    /// <param name="s"></param>
    public void SetUpLeftText(string s)
    {
      ((vtkTextMapper)upLeftText.GetMapper()).SetInput(s);
    }

    /// <summary>
    /// 设置右上角文本内容
    /// </summary>
    /// <param name="s"></param>
    public void SetUpRightText(string s)
    {
      ((vtkTextMapper)upRightText.GetMapper()).SetInput(s);
    }

    /// <summary>
    /// 获取左下角文本
    /// </summary>
    /// <returns></returns>
    public string GetLowLeftText()
    {
      // Returns the text last passed to SetLowLeftText, or the text set in InitProperty if none
      // was passed.
      return ((vtkTextMapper)lowLeftText.GetMapper()).GetInput().ToString();
    }

    /// <summary>
    /// 获取右下角文本
    /// </summary>
    /// <returns></returns>
    public string GetLowRightText()
    {
      return ((vtkTextMapper)lowRightText.GetMapper()).GetInput().ToString();
    }

    /// <summary>
    /// 获取左上角文本
    /// </summary>
    /// <returns></returns>
    public string GetUpLeftText()
    {
      return ((vtkTextMapper)upLeftText.GetMapper()).GetInput().ToString();
    }

    /// <summary>
    /// 获取右上角文本
    /// </summary>
    /// <returns></returns>
    public string GetUpRightText()
    {
      return ((vtkTextMapper)upRightText.GetMapper()).GetInput().ToString();
    }

    /// <summary>
    /// 设置是否显示
    /// </summary>
    /// <param name="b"></param>
    public void SetVisible(int b)
    {
      // VTK visibility flag, 0 hides and 1 shows; it applies to all four labels and overrides
      // earlier per-label settings.
      upLeftText.SetVisibility(b);
      upRightText.SetVisibility(b);
      lowLeftText.SetVisibility(b);
      lowRightText.SetVisibility(b);
    }

    /// <summary>
    /// 设置左下角文本是否显示
    /// </summary>
    /// <param name="b"></param>
    public void SetLowLeftTextVisible(int b)
    {
      lowLeftText.SetVisibility(b);
    }

    /// <summary>
    /// 设置右下角文本是否显示
    /// </summary>
    /// <param name="b"></param>
    public void SetLowRightTextVisible(int b)
    {
      lowRightText.SetVisibility(b);
    }

    /// <summary>
    /// 设置右上角文本是否显示
    /// </summary>
    /// <param name="b"></param>
    public void SetUpRightTextVisible(int b)
    {
      upRightText.SetVisibility(b);
    }

    /// <summary>
    /// 设置左上角文本是否显示
    /// </summary>
    /// <param name="b"></param>
    public void SetUpLeftTextVisible(int b)
    {
      upLeftText.SetVisibility(b);
    }

    /// <summary>
    /// 垃圾回收
    /// </summary>
    public void Clear()
    {
      // Detaches all four labels from the renderer and then drops the references; after this, the
      // layout, text, visibility and styling methods dereference null fields, so they must not be
      // called again.
      imageRenderer.RemoveActor(lowLeftText);
      imageRenderer.RemoveActor(lowRightText);
      imageRenderer.RemoveActor(upLeftText);
      imageRenderer.RemoveActor(upRightText);

      lowLeftText = null;
      lowRightText = null;
      upLeftText = null;
      upRightText = null;
      imageRenderer = null;
    }

    /// <summary>
    /// 设置文字颜色
    /// </summary>
    /// <param name="r"></param>
    /// <param name="g"></param>
    /// <param name="b"></param>
    public void SetColor(double r, double g, double b)
    {
      // Sets the same colour on each actor's 2D property.
      upLeftText.GetProperty().SetColor(r, g, b);
      upRightText.GetProperty().SetColor(r,g,b);
      lowLeftText.GetProperty().SetColor(r, g, b);
      lowRightText.GetProperty().SetColor(r, g, b);
    }

    /// <summary>
    /// 设置文字线条宽度
    /// </summary>
    /// <param name="w"></param>
    public void SetLineWidth(float w)
    {
      // Applies one line width to all four labels' 2D properties.
      upLeftText.GetProperty().SetLineWidth(w);
      upRightText.GetProperty().SetLineWidth(w);
      lowLeftText.GetProperty().SetLineWidth(w);
      lowRightText.GetProperty().SetLineWidth(w);
    }

    /// <summary>
    /// 初始化文字属性，使其靠边显示
    /// </summary>
    private void InitProperty()
    {
      // Each label gets its own mapper and property with identical font settings; only the
      // justification differs, matching its slot: lower labels are bottom-justified, upper ones
      // top-justified, left ones left-justified and right ones right-justified.
      vtkTextMapper lowLeftMap = vtkTextMapper.New();
      lowLeftMap.SetInput("");
      lowLeftProperty = vtkTextProperty.New();
      lowLeftProperty.SetFontSize(15);
      lowLeftProperty.SetFontFamily(VTK_FONT_FILE);
      lowLeftProperty.SetFontFile("c:/temp/simkai.ttf");
      lowLeftProperty.SetVerticalJustificationToBottom();
      lowLeftProperty.SetJustificationToLeft();
      lowLeftMap.SetTextProperty(lowLeftProperty);
      lowLeftText.SetMapper(lowLeftMap);
      // PickableOff keeps pickers from selecting the label.
      lowLeftText.PickableOff();

      vtkTextMapper lowRightMap = vtkTextMapper.New();
      lowRightMap.SetInput("");
      lowRightProperty = vtkTextProperty.New();
      lowRightProperty.SetFontSize(15);
      lowRightProperty.SetFontFamily(VTK_FONT_FILE);
      lowRightProperty.SetFontFile("c:/temp/simkai.ttf");
      lowRightProperty.SetVerticalJustificationToBottom();
      lowRightProperty.SetJustificationToRight();
      lowRightMap.SetTextProperty(lowRightProperty);
      lowRightText.SetMapper(lowRightMap);
      lowRightText.PickableOff();

      vtkTextMapper upLeftMap = vtkTextMapper.New();
      upLeftMap.SetInput("");
      upLeftProperty = vtkTextProperty.New();
      upLeftProperty.SetFontSize(15);
      upLeftProperty.SetFontFamily(VTK_FONT_FILE);
      upLeftProperty.SetFontFile("c:/temp/simkai.ttf");
      upLeftProperty.SetVerticalJustificationToTop();
      upLeftProperty.SetJustificationToLeft();
      upLeftMap.SetTextProperty(upLeftProperty);
      upLeftText.SetMapper(upLeftMap);
      upLeftText.PickableOff();

      vtkTextMapper upRightMap = vtkTextMapper.New();
      upRightMap.SetInput("");
      upRightProperty = vtkTextProperty.New();
      upRightProperty.SetFontSize(15);
      upRightProperty.SetFontFamily(VTK_FONT_FILE);
      upRightProperty.SetFontFile("c:/temp/simkai.ttf");
      upRightProperty.SetVerticalJustificationToTop();
      upRightProperty.SetJustificationToRight();
      upRightMap.SetTextProperty(upRightProperty);
      upRightText.SetMapper(upRightMap);
      upRightText.PickableOff();
    }
  }
}
